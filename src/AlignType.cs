/// <summary>
/// Alignment type of the sprite inside its initial at-rest size
/// </summary>
public enum AlignType
{
	/// <summary>
	/// The offsets are fractions of the at-rest size. Y is always -50%.
	/// </summary>
	LEFT,		// X = -50%, Y = -50%
	CENTER,		// X = 0, Y = -50%
	RIGHT		// X = 50%, Y = -50%
}
