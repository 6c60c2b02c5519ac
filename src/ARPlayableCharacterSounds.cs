/*
 * Plays the AR character's sounds through indexed audio sources. Each sound has a source slot and
 * a run of clips that starts at a clip index and has a clip count. A random offset below the count
 * picks the clip. For example, a clip index of 1 with a count of 3 gives clip 1, 2 or 3. Eat and
 * death sounds first stop the other sources.
 */
using System;
using UnityEngine;

/// <summary>
/// The sound system for the AR playable character.
/// </summary>
public class ARPlayableCharacterSounds : RECharacterSounds
{
    public int m_spawnClipIdx = 0;
    /// <summary>
    /// Each count must be at least 1, or the random offset and clip selection have no valid range.
    /// </summary>
    public int m_spawnClipCnt = 1;
    public int m_spawnSourceIdx = 0;
    public int m_runClipIdx = 1;
    public int m_runClipCnt = 1;
    public int m_runSourceIdx = 1;
    public int m_eatClipIdx = 2;
    public int m_eatClipCnt = 1;
    public int m_eatSourceIdx = 2;
    public int m_deathClipIdx = 3;
    public int m_deathClipCnt = 1;
    public int m_deathSourceIdx = 3;

    /// <summary>
    /// -1 plays no double jump sound.
    /// </summary>
    public int m_doubleJumpClipIdx = -1;
    public int m_doubleJumpSourceIdx = 1;

    public void PlaySpawnSound()
    {
        PlaySound(m_spawnSourceIdx, m_spawnClipIdx + UnityEngine.Random.Range(0, m_spawnClipCnt), true);
    }

    public void PlayRunSound()
    {
        PlaySound(m_runSourceIdx, m_runClipIdx + UnityEngine.Random.Range(0, m_runClipCnt), false);
    }

    public void StopRunSound()
    {
        StopSound(m_runSourceIdx);
    }

    public bool IsPlayingRunSound()
    {
        return IsPlaying(m_runSourceIdx);
    }

    public void PlayEatSound()
    {
        // Other sources are stopped before the eat clip plays on its own source.
        StopOtherSounds(m_eatSourceIdx);

        PlaySound(m_eatSourceIdx, m_eatClipIdx + UnityEngine.Random.Range(0, m_eatClipCnt), false);
    }

    public void PlayDeathSound()
    {
        StopOtherSounds(m_deathSourceIdx);

        PlaySound(m_deathSourceIdx, m_deathClipIdx + UnityEngine.Random.Range(0, m_deathClipCnt), false);
    }

    public void PlayDoubleJumpSound()
    {
        // The double jump uses one fixed clip index with no random offset.
        PlaySound(m_doubleJumpSourceIdx, m_doubleJumpClipIdx, false);
    }

    public bool IsPlayingDoubleJumpSound()
    {
        return IsPlaying(m_doubleJumpSourceIdx);
    }

    public void StopDoubleJumpSound()
    {
        StopSound(m_doubleJumpSourceIdx);
    }
}
