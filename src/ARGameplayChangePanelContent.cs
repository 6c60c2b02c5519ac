/*
 * Animated content for the gameplay change panel: Display activates it and plays its default
 * animator state, and Hide disables the animator and deactivates it.
 */
using UnityEngine;

public class ARGameplayChangePanelContent : MonoBehaviour
{
	#region Inspector

	[SerializeField]
	private Animator m_animator;
	[SerializeField]
	private string m_defaultStateName;

	#endregion

	/// <summary>
	/// The panel plays this sound only when the value is 0 or higher.
	/// </summary>
	private int m_soundID;

	public void Display()
	{
		gameObject.SetActive(true);
		m_animator.enabled = true;
		m_animator.Play(m_defaultStateName);
	}

	public void Hide()
	{
		ResetObject();
	}

	private void ResetObject()
	{
		m_animator.enabled = false;
		gameObject.SetActive(false);
	}

	public int SoundID
	{
		get
		{
			return m_soundID;
		}

		set
		{
			m_soundID = value;
		}
	}
}
