/*
 * Plays gameplay sounds by adding a category base offset to a caller's index into the inherited
 * sound list, and turns game pause and resume into inherited source pause and resume plus a static
 * OnPause event. Instance finds the scene object with FindObjectOfType on first access and caches
 * it.
 */
using System;
using UnityCustom;

/// <summary>
/// Sound manager.
/// </summary>
public class REAmbiantSoundsManager : RESoundsPlayer
{
	// Delegates --------------------------------------------------
	public delegate void OnPauseDelegate(bool isPaused);
	/// <summary>
	/// Static, so listeners subscribe once no matter which instance fires; a null check skips
	/// raising it when nobody listens.
	/// </summary>
	public static event OnPauseDelegate OnPause;
	public static void FireOnPauseEvent(bool isPaused)
	{
		if (OnPause != null)
		{
			OnPause(isPaused);
		}
	}

	// FIELDS -----------------------------------------------------
	// Singleton stuff
	protected static REAmbiantSoundsManager s_instance;
	public static REAmbiantSoundsManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = (REAmbiantSoundsManager)FindObjectOfType(typeof(REAmbiantSoundsManager));
			}
			return s_instance;
		}
		set
		{
			s_instance = value;
		}
	}

	// Sounds index
	public int m_collectibleSoundsIdx;
	/// <summary>
	/// With these defaults the list holds collectibles in slots 0 to 2, the path-part sound from 3,
	/// obstacles from 6 and platform sounds from 10.
	/// </summary>
	public int m_collectibleSoundsCnt = 3;

	public int m_collectiblePathPartSoundIdx = 3;

	public int m_obstacleSoundsIdx = 6;

	public int m_platformSoundsIdx = 10;

	// METHODS ----------------------------------------------------
	private void OnDestroy()
	{
		OnDestroyCommon();
	}

	public void PlayObstacleSound(int soundIdx)
	{
		PlaySound(m_obstacleSoundsIdx + soundIdx);
	}

	public int GetObstacleSoundID(int soundIdx)
	{
		// Reads the clip id straight from the sound entry; with the defaults, obstacle index 2
		// reads m_sounds[8].
		return m_sounds[m_obstacleSoundsIdx + soundIdx].m_clipID;
	}

	public void PlayPathPartSound(int soundID)
	{
		PlaySound(m_collectiblePathPartSoundIdx + soundID);
	}

	public int GetCollectiblePathPartSoundID(int soundID)
	{
		return GetAudioClipId(m_collectiblePathPartSoundIdx + soundID);
	}

	public void PlayRandomCollectibleSound()
	{
		// The integer Range excludes its upper bound, so with the defaults slot 0, 1 or 2 is
		// picked.
		PlaySound(m_collectibleSoundsIdx + UnityEngine.Random.Range(0, m_collectibleSoundsCnt));
	}

	public void PlayGroundBlockSound(int soundID)
	{
		PlaySound(m_platformSoundsIdx + soundID);
	}

	public virtual void OnGamePaused()
	{
		// Sources are paused before listeners hear true; resume below follows the same order with
		// false.
		PauseAllPlayingSources();

		FireOnPauseEvent(true);
	}

	public virtual void OnGameResumed()
	{
		ResumeAllPlayingSources();

		FireOnPauseEvent(false);
	}
}
