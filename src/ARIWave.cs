using UnityEngine;

/// <summary>
/// Pooled wave of a specific gameplay (lava, snow, tsunami): it moves at m_speed from where it is
/// shown and kills the characters it reaches (the tsunami through its wave colliders, the lava and
/// snow waves through their death triggers) until it is made inoffensive.
/// </summary>
public abstract class ARIWave : MonoBehaviour, IPoolableObject
{
	protected Vector3 m_speed;
	protected bool m_canKill;
	protected bool m_isGoingDown;

	[SerializeField]
	protected Renderer[] m_renderers;
	[SerializeField]
	protected ARWaveCollider[] m_waveColliders;
	[SerializeField]
	protected ARCharactersManager.DeathTypes m_deathType;

	[SerializeField, Header("Sound")]
	protected AudioSource m_idleAudioSource;
	protected int m_idleSoundId = -1;

	protected void OnDestroyCommon()
	{
		if (m_renderers != null)
		{
			System.Array.Clear(m_renderers, 0, m_renderers.Length);
			m_renderers = null;
		}

		if (m_waveColliders != null)
		{
			System.Array.Clear(m_waveColliders, 0, m_waveColliders.Length);
			m_waveColliders = null;
		}

		m_idleAudioSource = null;
	}

	public virtual void Init(Vector3 spawnPosition, Vector3 speed)
	{
		gameObject.SetActive(true);
		transform.localPosition = spawnPosition;
		m_speed = speed;
		m_canKill = true;
		m_isGoingDown = false;

		for (int i = m_waveColliders.Length - 1; i > -1; --i)
		{
			m_waveColliders[i].EnableCollider();
		}
	}

	public virtual void ResetObject()
	{
		if (m_idleAudioSource != null)
		{
			m_idleAudioSource.Stop();
		}

		for (int i = m_waveColliders.Length - 1; i > -1; --i)
		{
			m_waveColliders[i].ResetObject();
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// The wave starts sinking out of sight: its colliders stop touching anything.
	/// </summary>
	public void GoDown()
	{
		m_isGoingDown = true;

		for (int i = m_waveColliders.Length - 1; i > -1; --i)
		{
			m_waveColliders[i].ResetObject();
		}
	}

	public bool IsInoffensive()
	{
		return !m_canKill;
	}

	public void SetInoffensive()
	{
		m_canKill = false;
	}

	public void SetMaterial(int rendIdx, Material material)
	{
		m_renderers[rendIdx].sharedMaterial = material;
	}

	public void SetSoundId(int soundId)
	{
		m_idleSoundId = soundId;
	}

	/// <summary>
	/// A living character reached by one of the wave colliders is killed while the wave can kill.
	/// </summary>
	public virtual void OnChildTriggerEnter2D(Collider2D other)
	{
		if (!m_canKill)
		{
			return;
		}

		ARPlayableCharacter character = ARPlayableCharacter.GetCharacterFromCollider(other);
		if (character != null && character.m_isAlive)
		{
			Singleton<REIInGameManager>.Instance.TryKillCharacter(this, character, (int)m_deathType);
		}
	}
}
