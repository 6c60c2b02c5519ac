using System;
using UnityEngine;

/// <summary>
/// A cage holding a character that is not in the group; the first character of the group to touch it opens it and the
/// prisoner joins the group.
/// </summary>
public class ARCharacterJail : MonoBehaviour, IPoolableObject
{
	/// <summary>
	/// Where the freed character appears.
	/// </summary>
	[NonSerialized]
	public Vector3 m_spawnPosition;

	[SerializeField]
	private Collider2D m_trigger;
	[SerializeField]
	private Renderer[] m_renderers;
	/// <summary>
	/// One per character type, shown behind the bars according to its m_characID.
	/// </summary>
	[SerializeField]
	private ARImprisonedCharacter[] m_imprisonedCharacters;
	/// <summary>
	/// Place of the prisoner, and of the freed character, from the jail.
	/// </summary>
	[SerializeField]
	private Vector3 m_characterOffset;

	private ARImprisonedCharacter m_imprisonedCharacter;
	private int m_characterType;

	private void OnDestroy()
	{
		m_trigger = null;
		m_renderers = null;
		m_imprisonedCharacters = null;
		m_imprisonedCharacter = null;
	}

	public void Init(Vector3 spawnPosition, int characterType)
	{
		transform.localPosition = spawnPosition;
		m_spawnPosition = spawnPosition + m_characterOffset;
		m_characterType = characterType;

		for (int i = m_imprisonedCharacters.Length - 1; i > -1; --i)
		{
			if (m_imprisonedCharacters[i].m_characID == characterType)
			{
				m_imprisonedCharacter = m_imprisonedCharacters[i];
				m_imprisonedCharacter.Init(m_characterOffset);
			}
		}

		SetDisplayed(true);
	}

	public void ResetObject()
	{
		for (int i = m_imprisonedCharacters.Length - 1; i > -1; --i)
		{
			m_imprisonedCharacters[i].ResetCharacter();
		}
		m_imprisonedCharacter = null;
		SetDisplayed(false);
	}

	public int GetCharacterType()
	{
		return m_characterType;
	}

	private void SetDisplayed(bool isDisplayed)
	{
		m_trigger.enabled = isDisplayed;
		for (int i = m_renderers.Length - 1; i > -1; --i)
		{
			m_renderers[i].enabled = isDisplayed;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		ARPlayableCharacter character = ARPlayableCharacter.GetCharacterFromCollider(other);

		// The trigger is off once the jail is open.
		if (character != null && character.m_isAlive && m_trigger.enabled)
		{
			// The prisoner leaves with the cage, and the freed character takes its place.
			m_imprisonedCharacter.ResetCharacter();
			SetDisplayed(false);
			(Singleton<REIInGameManager>.Instance as ARInGameManager).OnJailOpened(this);
		}
	}
}
