/*
 * Plays group running sounds: looping footsteps chosen by landscape and group size, run sounds
 * from one character at a time, and jump and double-jump sounds. Init stops every source and marks
 * them stopped, so the first OnLandscapeChanged starts the footsteps at once, while later
 * landscapes pass the begin-now flag as false. A jump pauses the footsteps source, and OnJumpEnd
 * resumes it, rebuilding the clip first if the group size has changed. During a double jump,
 * UpdateManager plays no run sounds; when the double jump ends, the next UpdateManager stops every
 * character's run sound.
 */
using UnityEngine;

public class ARGroupSoundsManager : RESoundsPlayer
{
    /// <summary>
    /// Indexed by landscape id. A negative family means the landscape has no footsteps.
    /// </summary>
    [SerializeField]
    public int[] m_landscapeToSoundFamily;
    [SerializeField]
    public int m_defaultFootstepSourceIdx;

    // FOOTSTEPS
    private int m_lastLandscapeID = -1;
	private int m_lastCharactersCnt = -1;
    /// <summary>
    /// A footstep sound index is family × this value + the group-size offset; for example, family
    /// 2, 3 per landscape and an offset of 1 give 7.
    /// </summary>
    [SerializeField]
    public int m_soundsPerLandscape = 3; // 3 sounds per landscape can happen: 1 or 2 leaders in normal gameplay, 3 leaders in tall landscapes (fullscreen only)
    /// <summary>
    /// True from Init until the first landscape starts the footsteps.
    /// </summary>
    private bool m_wereSourcesStopped;

    // RUN
    private float m_lastRunSoundPlayedTime;
    /// <summary>
    /// Minimum seconds between run sounds, indexed by group size minus one. It needs as many
    /// entries as the largest group, and Init also reads entry 0.
    /// </summary>
    [SerializeField]
    public float[] m_runSoundInterval;
    public int m_footstepsSourceIdx;

    // JUMP
	[SerializeField]
    public int m_jumpFirstSoundIdx = 9;
    [SerializeField]
    public int m_jumpSoundsCnt = 2;
    [SerializeField]
    public int m_doubleSoundJumpIdx = 12;

    // DOUBLE JUMP
    private bool m_isDoubleJumping = false;
    /// <summary>
    /// Set when a double jump ends; the next UpdateManager stops all run sounds and then clears it.
    /// </summary>
    private bool m_stopDoubleJumpSounds;

	void OnDestroy()
    {
        OnDestroyCommon();
		m_landscapeToSoundFamily = null;
        m_runSoundInterval = null;
	}

	public override void Init() 
    {
        base.Init();
        m_lastLandscapeID = -1;
		m_lastCharactersCnt = -1;
		StopAllSources();
        m_wereSourcesStopped = true;
        // Backdating by one interval lets a one-character group play a run sound on the first
        // update.
        m_lastRunSoundPlayedTime = -m_runSoundInterval[0];
		// This also sets m_stopDoubleJumpSounds, so the first update stops every character's run
		// sound.
		OnDoubleJumpEnd();
	}

    public void UpdateManager(FixedSizeArray<ARPlayableCharacterGroupInfo> groupInfo)
    {
        // An empty group returns here, which also keeps the interval lookup below away from index
        // -1.
        if (0 == groupInfo.Count)
            return;

        if (m_stopDoubleJumpSounds)
        {
            for (int chIdx = groupInfo.Count - 1; chIdx > -1; --chIdx)
            {
                groupInfo[chIdx].character.StopRunSound();
            }
            m_stopDoubleJumpSounds = false;
        }

        // No run sound plays during a double jump. The wait depends on group size through the
        // interval array.
        if (!m_isDoubleJumping && Time.time - m_lastRunSoundPlayedTime >= m_runSoundInterval[groupInfo.Count - 1])
        {
            int charactersCnt = groupInfo.Count;
            // Starts at a random character and walks the group cyclically, so the first one not
            // already playing gets the run sound. With 3 characters and a start of 2, the order is
            // 2, 0, 1.
            int startIdx = Random.Range(0, charactersCnt);

            for (int chIndex = 0; chIndex < charactersCnt; ++chIndex)
            {
                int idx = (chIndex + startIdx) % charactersCnt;
                if (!groupInfo[idx].character.IsPlayingRunSound())
                {
                    groupInfo[idx].character.PlayRunSound();
                    break;
                }
            }
            // Stamped even when every character was already playing, so the next try waits a full
            // interval.
            m_lastRunSoundPlayedTime = Time.time;
        }
    }

    public void OnLandscapeChanged(int landscapeID, int charactersCnt)
    {
        m_lastLandscapeID = landscapeID;

        // Footsteps are paused before the clip for the new landscape is chosen.
        PauseSource(m_footstepsSourceIdx);
        if (!m_wereSourcesStopped)
        {
            PlayFootSteps(charactersCnt, false);
        }
        else
        {
            // Only the first landscape after Init asks for playback to begin immediately.
            PlayFootSteps(charactersCnt, true);
            m_wereSourcesStopped = false;
        }
    }

    /// <summary>
    /// Pauses the footsteps while in the air; OnJumpEnd resumes them.
    /// </summary>
    public void OnJumpBegin()
    {
        PauseSource(m_footstepsSourceIdx);
        PlayJumpSound();
    }

    public void OnJumpEnd(int charactersCnt)
    {
        // Landing ends any double jump, which stops its sound and queues the stop of the run
        // sounds.
        if (m_isDoubleJumping)
            OnDoubleJumpEnd();

        // Footsteps are rebuilt only when the group size differs from the one their clip was
        // chosen for; otherwise the paused clip just resumes.
        if (m_lastCharactersCnt != charactersCnt)
        {
            PlayFootSteps(charactersCnt, true);
        }
        PlaySource(m_footstepsSourceIdx);
    }

    private void PlayFootSteps(int charactersCnt, bool beginPlayingNow, bool justChangeClip = false)
    {
        // Recorded so that OnJumpEnd can tell whether the current clip still fits the group.
        m_lastCharactersCnt = charactersCnt;
        int numOffset;
        // Group size picks the clip inside the family: below 2, exactly 2, or above 2.
        if (charactersCnt < 2)
            numOffset = (int)EARFootstepFamilyNumber.EAR_LOW_CHARACTERS_COUNT;
        else if (charactersCnt > 2)
            numOffset = (int) EARFootstepFamilyNumber.EAR_HIGH_CHARACTERS_COUNT;
        else
            numOffset = (int) EARFootstepFamilyNumber.EAR_MEDIUM_CHARACTERS_COUNT;

        // m_lastLandscapeID must be set first; at its initial -1, this lookup throws.
        int toPlaySoundFamilyID = m_landscapeToSoundFamily[m_lastLandscapeID];
        if (toPlaySoundFamilyID > -1)
        {
            if (!justChangeClip)
            {
                PlaySound(toPlaySoundFamilyID*m_soundsPerLandscape + numOffset, beginPlayingNow);
            }
            else
            {
                // This branch only changes the clip and does not call PlaySound;
                // OnGroupSizeChanged uses it.
                ChangeClip(toPlaySoundFamilyID * m_soundsPerLandscape + numOffset, -1);
            }
        }
        else
        {
            // With a negative family, the default footstep source is stopped.
            StopSource(m_defaultFootstepSourceIdx);
        }
    }

    public void OnGroupSizeChanged(int newSize)
    {
        PlayFootSteps(newSize, false, true);
    }
	
    public void PlayJumpSound()
    {
        // Picks one of m_jumpSoundsCnt consecutive indices starting at m_jumpFirstSoundIdx.
        // Integer Random.Range excludes the upper bound, so the defaults give 9 or 10.
        PlaySound(m_jumpFirstSoundIdx + Random.Range(0, m_jumpSoundsCnt), true);
    }

    public void OnDoubleJump(FixedSizeArray<ARPlayableCharacterGroupInfo> groupInfo)
    {
        PlayDoubleJumpSound();
        // Only the first double jump in a sequence switches the characters to their double-jump
        // sounds; repeats replay just the group sound.
        if (!m_isDoubleJumping)
        {
            // Cleared so that a stop still pending from an earlier end does not cut the sounds
            // started below.
            m_stopDoubleJumpSounds = false;
            for (int chIdx = groupInfo.Count - 1; chIdx > -1; --chIdx)
            {
                groupInfo[chIdx].character.StopRunSound();
                groupInfo[chIdx].character.PlayDoubleJumpSound();
            }
            m_isDoubleJumping = true;
        }
    }

    public void OnDoubleJumpEnd()
    {
        m_isDoubleJumping = false;
        StopSound(m_doubleSoundJumpIdx);
        m_stopDoubleJumpSounds = true;
    }
	
	public void PlayDoubleJumpSound()
    {
        PlaySound(m_doubleSoundJumpIdx, true);
    }
}
