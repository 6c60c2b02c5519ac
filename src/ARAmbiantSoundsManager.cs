/// <summary>
/// Ambiant sounds of the runner: group objects, the percussion played when a character lands on
/// one, and each landscape's looping ambiance.
/// </summary>
public class ARAmbiantSoundsManager : REAmbiantSoundsManager
{
	// Sounds index
	public int m_groupObjectSoundsIdx = 14;

	public int m_percussionSoundIdx = 13;

	// METHODS ----------------------------------------------------
	public void PlayGroupObjectSound(int soundIdx)
	{
		// Group object sounds are stored from m_groupObjectSoundsIdx onward, like obstacle sounds.
		PlaySound(m_groupObjectSoundsIdx + soundIdx);
	}

	public int GetGroupObjectSoundID(int soundIdx)
	{
		return GetAudioClipId(m_groupObjectSoundsIdx + soundIdx);
	}

	public void PlayPercussionSound()
	{
		PlaySound(m_percussionSoundIdx);
	}

	/// <summary>
	/// Plays the new landscape's ambiance, found by its clip id.
	/// </summary>
	public void OnLandscapeChanged(ARLandscapeInfo newLandscape)
	{
		PlaySoundById(newLandscape.m_landscapeAmbianceSoundID);
	}
}
