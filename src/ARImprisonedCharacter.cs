/*
 * A placed character that Init shows at a local position by activating the object, both animators
 * and every renderer. ResetCharacter hides it in reverse: it disables those parts first, then
 * deactivates the object.
 */
using UnityEngine;

public class ARImprisonedCharacter : MonoBehaviour
{
	public int m_characID;
	[SerializeField]
	private Animator m_frontAnimator;
	[SerializeField]
	private Animator m_backAnimator;
	[SerializeField]
	private Renderer[] m_renderers;

	/* MonoBehaviour */
	private void OnDestroy()
	{
		m_frontAnimator = null;
		m_backAnimator = null;

		if (m_renderers != null)
		{
			// Clearing the array drops its renderer references before the array itself is
			// released.
			System.Array.Clear(m_renderers, 0, m_renderers.Length);
			m_renderers = null;
		}
	}
	
	/* Selt */
	public void Init(Vector3 spawnPosition)
	{
		gameObject.SetActive(true);
		// The position is local, so it is relative to the parent transform.
		transform.localPosition = spawnPosition;

		m_frontAnimator.enabled = true;
		m_backAnimator.enabled = true;
		for (int i = 0, imax = m_renderers.Length; i < imax; ++i)
		{
			m_renderers[i].enabled = true;
		}
	}

	public void ResetCharacter()
	{
		m_frontAnimator.enabled = false;
		m_backAnimator.enabled = false;
		for (int i = 0, imax = m_renderers.Length; i < imax; ++i)
		{
			m_renderers[i].enabled = false;
		}
		gameObject.SetActive(false);
	}
}
