/*
 * Plays UI click sounds through the inherited PlaySound and exposes a scene instance, found on
 * first access, as Instance.
 */
using UnityCustom.Sounds;
using UnityEngine;

public class REUISoundsManager : RESoundsPlayer 
{
	/****  Static Members ****/
	protected static REUISoundsManager s_instance;

	/****  Public Properties ****/
	public static REUISoundsManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				// The scene is searched only while no instance is cached, and the result is still
				// null if the scene has none.
				s_instance = (REUISoundsManager)FindObjectOfType(typeof(REUISoundsManager));
			}

			return s_instance;
		}
		set
		{
			s_instance = value;
		}
	}

	/****  Private Members ****/
	//Configs
	[SerializeField]
	protected int m_clickOKSoundsIdx;

	[SerializeField]
	protected int m_clickErrorSoundIdx = 1;

	public void PlayClickOkSound()
	{
		PlaySound(m_clickOKSoundsIdx, true);
	}

	public void PlayClickErrorSound()
	{
		PlaySound(m_clickErrorSoundIdx, true);
	}

    public void PlayUiSound(int soundID)
    {
        int soundIdx = -1;
        // Searching from the end means the highest index wins when two entries share a clip ID.
        for (int iSnd = m_sounds.Length - 1; iSnd > -1; --iSnd)
        {
            if (m_sounds[iSnd].m_clipID == soundID)
            {
                soundIdx = iSnd;
                break;
            }
        }

        // If no entry's m_clipID matches, PlaySound is called with -1.
        PlaySound(soundIdx, true);
    }
}
