using UnityEngine;

/// <summary>
/// Child trigger of a path's additional part: the first object on m_layer that enters it triggers
/// the part, once per Init.
/// </summary>
public class RECollectibleAdditionalPartTrigger : MonoBehaviour
{
	/// <summary>
	/// Layer index matched against the entering object; it must be the player's layer.
	/// </summary>
	public int m_layer = 13;

	[SerializeField]
	private Collider2D m_trigger;

	private RECollectiblePathAdditionalPart m_part;

	void OnDestroy()
	{
		m_trigger = null;
		m_part = null;
	}

	public void Init(RECollectiblePathAdditionalPart part)
	{
		m_part = part;
		m_trigger.enabled = true;
	}

	public void Disable()
	{
		m_trigger.enabled = false;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (m_trigger.enabled && other.gameObject.layer == m_layer)
		{
			m_part.OnTriggerEntered();
			Disable();
		}
	}
}
