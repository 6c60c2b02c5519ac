using UnityEngine;

/// <summary>
/// Tsunami wave: it rolls on at its speed, kept at least m_maxLeaderOffsetX behind a living leader,
/// and sinks once it goes down.
/// </summary>
public class ARTsunami : ARIWave
{
	[SerializeField]
	private float m_maxLeaderOffsetX = 10f;
	[SerializeField]
	private float m_goDownSpeed = 5f;

	private void OnDestroy()
	{
		OnDestroyCommon();
	}

	public override void Init(Vector3 spawnPosition, Vector3 speed)
	{
		base.Init(spawnPosition, speed);

		if (m_idleAudioSource != null && m_idleSoundId > -1)
		{
			m_idleAudioSource.clip = Singleton<REResourcesManager>.Instance.m_audioClipsResources.GetResource<AudioClip>(m_idleSoundId);
			m_idleAudioSource.Play();
		}
	}

	/// <summary>
	/// While finishing (the wave is being hidden) it no longer holds back for the leader.
	/// </summary>
	public void UpdateTsunami(float deltaTime, bool isFinishing)
	{
		Vector3 position = transform.localPosition + m_speed * deltaTime;

		if (!isFinishing)
		{
			ARCharactersManager charactersManager = Singleton<ARCharactersManager>.Instance;
			if (charactersManager.IsLeaderAlive())
			{
				position.x = Mathf.Min(position.x, charactersManager.GetLeaderPosition().x - m_maxLeaderOffsetX);
			}
		}

		if (m_isGoingDown)
		{
			position.y -= m_goDownSpeed * deltaTime;
		}

		transform.localPosition = position;
	}
}
