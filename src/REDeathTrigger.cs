using UnityEngine;

/// <summary>
/// Zone that kills the playable characters entering it. Its owner may ask to validate each kill
/// and to hear of each death; the death FXs it plays are pooled with m_lastFxID.
/// </summary>
public abstract class REDeathTrigger : MonoBehaviour
{
	public delegate bool DeathValidationDelegate(REIPlayableCharacter character);
	public delegate void CharacterDeathDelegate(REIPlayableCharacter character);

	/// <summary>
	/// FX pool of the death FXs, -1 for none.
	/// </summary>
	protected int m_lastFxID = -1;
	protected FixedSizeArray<ParticleSystem> m_deathParticles;
	[SerializeField]
	protected Vector3 m_fxPositionOffset;

	protected DeathValidationDelegate m_deathValidation;
	protected CharacterDeathDelegate m_onCharacterDeath;

	protected void OnDestroy()
	{
		m_deathParticles = null;
		m_deathValidation = null;
		m_onCharacterDeath = null;
	}

	public abstract void Init();

	/// <summary>
	/// Gives the death FXs back to their pools and forgets the owner's delegates, which it
	/// registers again on its next Init.
	/// </summary>
	public void ResetObject()
	{
		if (m_deathParticles != null)
		{
			REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;
			for (int i = m_deathParticles.Count - 1; i > -1; --i)
			{
				poolsManager.ReleaseFX(m_lastFxID, m_deathParticles[i]);
			}
			m_deathParticles.Clear();
			poolsManager.ReleaseParticleSystemList(m_deathParticles);
			m_deathParticles = null;
		}

		m_deathValidation = null;
		m_onCharacterDeath = null;
	}

	public void RegisterDeathDelegate(CharacterDeathDelegate onCharacterDeath)
	{
		m_onCharacterDeath = onCharacterDeath;
	}

	public void RegisterDeathValidationDelegate(DeathValidationDelegate deathValidation)
	{
		m_deathValidation = deathValidation;
	}
}
