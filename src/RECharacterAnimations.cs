using UnityEngine;

/// <summary>
/// A character's animator and the hashes of its parameters, built from their names in the order of the derived
/// class's enums.
/// </summary>
public class RECharacterAnimations : MonoBehaviour
{
	[SerializeField]
	protected Animator m_animator;

	[Header("Parameters names")]
	[SerializeField]
	private string[] m_triggersNames;
	[SerializeField]
	private string[] m_boolsNames;
	[SerializeField]
	private string[] m_intsNames;

	protected int[] m_triggersHashes;
	protected int[] m_boolsHashes;
	protected int[] m_intsHashes;

	private void OnDestroy()
	{
		m_animator = null;
		m_triggersNames = null;
		m_boolsNames = null;
		m_intsNames = null;
	}

	/// <summary>
	/// Hashes are built on the first call only; every call turns the animator on.
	/// </summary>
	public virtual void Init()
	{
		if (m_triggersHashes == null)
		{
			m_triggersHashes = GetHashes(m_triggersNames);
			m_boolsHashes = GetHashes(m_boolsNames);
			m_intsHashes = GetHashes(m_intsNames);
		}
		m_animator.enabled = true;
	}

	private static int[] GetHashes(string[] names)
	{
		int[] hashes = new int[names.Length];
		for (int i = names.Length - 1; i > -1; --i)
		{
			hashes[i] = Animator.StringToHash(names[i]);
		}
		return hashes;
	}
}
