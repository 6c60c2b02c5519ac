using UnityEngine;

/// <summary>
/// Pooled launcher placed where a landscape hands over to the next.
/// </summary>
public class ARCharactersJumper : MonoBehaviour, IPoolableObject
{
	[SerializeField]
	private Collider2D m_trigger;
	[SerializeField]
	private Renderer[] m_renderers;

	private void OnDestroy()
	{
		m_trigger = null;
		m_renderers = null;
	}

	/// <summary>
	/// A pooled jumper neither shows nor launches.
	/// </summary>
	public void ResetObject()
	{
		m_trigger.enabled = false;
		for (int i = m_renderers.Length - 1; i > -1; --i)
		{
			m_renderers[i].enabled = false;
		}
	}
}
