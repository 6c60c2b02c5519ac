using UnityEngine;

/// <summary>
/// The particle systems a character carries (dust, trails...).
/// </summary>
public class RECharacterFX : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem[] m_fxs;

	private void OnDestroy()
	{
		m_fxs = null;
	}

	/// <summary>
	/// Clears what a previous use left.
	/// </summary>
	public void Init()
	{
		for (int i = m_fxs.Length - 1; i > -1; --i)
		{
			m_fxs[i].Clear();
		}
	}

	public void PlayAllFx()
	{
		for (int i = m_fxs.Length - 1; i > -1; --i)
		{
			m_fxs[i].Play();
		}
	}

	public void StopAllFx()
	{
		for (int i = m_fxs.Length - 1; i > -1; --i)
		{
			m_fxs[i].Stop();
		}
	}
}
