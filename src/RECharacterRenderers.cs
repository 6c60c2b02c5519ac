using UnityEngine;

/// <summary>
/// A character's renderers, shown and hidden together; a skin may keep some of them hidden.
/// </summary>
public class RECharacterRenderers : MonoBehaviour
{
	[SerializeField]
	private Renderer[] m_renderers;

	private bool[] m_shownBySkin;
	private bool m_isEnabled;

	private void OnDestroy()
	{
		m_renderers = null;
		m_shownBySkin = null;
	}

	public Renderer GetRenderer(int rendererIdx)
	{
		return m_renderers[rendererIdx];
	}

	/// <summary>
	/// Sets whether the skin shows this renderer; Enable leaves the hidden ones off.
	/// </summary>
	public void SetShownBySkin(int rendererIdx, bool isShown)
	{
		if (m_shownBySkin == null)
		{
			m_shownBySkin = new bool[m_renderers.Length];
			for (int i = m_shownBySkin.Length - 1; i > -1; --i)
			{
				m_shownBySkin[i] = true;
			}
		}
		m_shownBySkin[rendererIdx] = isShown;
		m_renderers[rendererIdx].enabled = isShown && m_isEnabled;
	}

	public void Enable()
	{
		m_isEnabled = true;
		for (int i = m_renderers.Length - 1; i > -1; --i)
		{
			m_renderers[i].enabled = m_shownBySkin == null || m_shownBySkin[i];
		}
	}

	public void Disable()
	{
		m_isEnabled = false;
		for (int i = m_renderers.Length - 1; i > -1; --i)
		{
			m_renderers[i].enabled = false;
		}
	}
}
