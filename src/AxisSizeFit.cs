/// <summary>
/// Enumerates axis choices: X alone, Y alone, both together, or none.
/// </summary>
public enum AxisSizeFit
{
	X,
	Y,
	XY,
	None
}
