/*
 * Plays the game-over and result sounds through the base player, using the configured indices.
 */
using UnityEngine;

public class ARInGameUISoundsManager : REUISoundsManager
{
    [SerializeField]
    private int m_gameoverSoundIdx = 2;
    [SerializeField]
    private int m_resultSoundIdx = 4;

    public void PlayGameoverSound()
    {
        PlaySound(m_gameoverSoundIdx, true);
    }

    public void PlayGameResultSound()
    {
        PlaySound(m_resultSoundIdx, true);
    }
}
