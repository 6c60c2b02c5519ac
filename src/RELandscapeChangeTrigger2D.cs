/*
 * Pooled 2D trigger that hands its landscape to whatever enters it. Init arms the collider and
 * sets the landscape and local position, while ResetObject disarms the collider when the object
 * goes back to the pool, so a pooled instance cannot fire.
 */
using UnityEngine;

public class RELandscapeChangeTrigger2D : MonoBehaviour, IPoolableObject
{
	protected RELandscapeInfo m_landscape;
	protected Collider2D m_trigger;

	protected bool m_wasTriggered;

	protected void OnDestroy()
	{
		m_landscape = null;
		m_trigger = null;
	}

	public void Init(Vector3 spawnPosition, RELandscapeInfo landscapeInfo)
	{
		if (m_trigger == null)
		{
			m_trigger = GetComponent<Collider2D>();
		}
		m_trigger.enabled = true;
		m_landscape = landscapeInfo;
		base.transform.localPosition = spawnPosition;
		m_wasTriggered = false;
	}

	public void ResetObject()
	{
		if (m_trigger == null)
		{
			m_trigger = GetComponent<Collider2D>();
		}
		m_trigger.enabled = false;
	}

	protected void OnTriggerEnter2D(Collider2D other)
	{
		// Characters and the camera FX rig are found on the rigidbody's object, not on the hit
		// collider; colliders with no attached rigidbody are ignored.
		Rigidbody2D attachedRigidbody = other.attachedRigidbody;
		if (attachedRigidbody == null)
		{
			return;
		}
		REIPlayableCharacter character = attachedRigidbody.GetComponent<REIPlayableCharacter>();
		if (character != null)
		{
			character.ChangeLandscape(m_landscape);
			// The character is switched on every entry, but m_wasTriggered lets only the first
			// character entry after Init notify the in-game manager.
			if (!m_wasTriggered)
			{
				Singleton<REIInGameManager>.Instance.OnLandscapeChanged(m_landscape);
				m_wasTriggered = true;
			}
		}
		else
		{
			RECameraFXManager cameraFxManager = attachedRigidbody.GetComponent<RECameraFXManager>();
			if (cameraFxManager != null)
			{
				Singleton<REIInGameManager>.Instance.OnCameraLandscapeChanged(m_landscape);
				cameraFxManager.ChangeLandscape(m_landscape);
			}
		}
	}
}
