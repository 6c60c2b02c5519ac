/*
 * Drives the audio mixers through the game's states. Starting a game restores the listed effect
 * groups to their default volumes, ending one mutes them, and both restart the background music.
 * Pausing lowers the low-pass cutoff on the music mixer, and unpausing restores the 22000 Hz
 * maximum.
 */
using UnityCustom.Sounds;
using UnityEngine;
using UnityEngine.Audio;

public class RESoundMixingManager : SoundMixingManager 
{
    /**** Constants ****/
    public const float C_LOWPASS_FILTER_MAX = 22000f;

    /****  Public Members ****/
    public int[] m_gameLinkedAudioMiwerGroupsIds;

    //Music Effect Params
    [Header("Music Effect")]
    public string m_musicLowePassFreqParamaterName = "LowpassFreq";
    /// <summary>
    /// Cutoff used while paused; with the default 1000 Hz, frequencies above it are attenuated.
    /// </summary>
    public float m_pauseLowPassFreq = 1000f;

    public void OnGameBegin(bool isMusicMute, int musicIdx)
    {
        AudioMixerInfo mixerInfo = m_audioMixersInfo[m_mainSoundFxMixerIdx];
        for (int iGrp = m_gameLinkedAudioMiwerGroupsIds.Length - 1; iGrp > -1; --iGrp)
        {
            // Each ID must be a key in m_idToMixerGroup, and the group's volume parameter is set
            // on the main effects mixer.
            AudioMixerGroupInfo mixerGroupInfo = m_idToMixerGroup[m_gameLinkedAudioMiwerGroupsIds[iGrp]];
            mixerInfo.audioMixer.SetFloat(mixerGroupInfo.m_volumeParameterName, mixerGroupInfo.defaultVolume);
        }

        PlayMusicNormal(isMusicMute, musicIdx);
    }

    public void OnGameEnd(bool isMusicMute, int musicIdx)
    {
        AudioMixerInfo mixerInfo = m_audioMixersInfo[m_mainSoundFxMixerIdx];
        for (int iGrp = m_gameLinkedAudioMiwerGroupsIds.Length - 1; iGrp > -1; --iGrp)
        {
            AudioMixerGroupInfo mixerGroupInfo = m_idToMixerGroup[m_gameLinkedAudioMiwerGroupsIds[iGrp]];
            // Game-linked groups are set to C_MUTED_VOLUME, so in-game effects stay silent between
            // games while the music is restarted below.
            mixerInfo.audioMixer.SetFloat(mixerGroupInfo.m_volumeParameterName, C_MUTED_VOLUME);
        }

        PlayMusicNormal(isMusicMute, musicIdx);
    }

    //Music effects
    private void ChangeMusicLowPassFreq(float newFreq)
    {
        AudioMixerInfo mixerInfo = m_audioMixersInfo[m_mainMusicMixerIdx];
        mixerInfo.audioMixer.SetFloat(m_musicLowePassFreqParamaterName, newFreq); 
    }

    public void PlayMusicNormal(bool isMusicMute, int musicIdx = 0) 
    {
        REMusicManager musicManager = Singleton<REMusicManager>.Instance;
        // Init reloads the track and resets the pitch to 1 before playing; PlayMusic does nothing
        // if music is muted or already playing.
        musicManager.Init(isMusicMute, musicIdx);
        musicManager.PlayMusic();
        ChangeMusicLowPassFreq(C_LOWPASS_FILTER_MAX);
    }

    public void PlayMusicPaused(bool isMusicMute)
    {
        REMusicManager musicManager = Singleton<REMusicManager>.Instance;
        // Always uses track 0, whatever the caller last played.
        musicManager.Init(isMusicMute, 0);
        musicManager.PlayMusic();
        ChangeMusicLowPassFreq(m_pauseLowPassFreq);
    }

    public void OnGamePaused()
    {
        ChangeMusicLowPassFreq(m_pauseLowPassFreq);
    }

    public void OnGameUnpaused()
    {
        ChangeMusicLowPassFreq(C_LOWPASS_FILTER_MAX);
    }
}
