/// <summary>
/// Offset of a footstep sound inside its landscape's family, by the size of the group.
/// </summary>
public enum EARFootstepFamilyNumber
{
	EAR_LOW_CHARACTERS_COUNT = 0,
	EAR_MEDIUM_CHARACTERS_COUNT = 1,
	EAR_HIGH_CHARACTERS_COUNT = 2
}
