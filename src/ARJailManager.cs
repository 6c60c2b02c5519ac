using UnityEngine;

/// <summary>
/// Places jails on the new blocks, each holding a character that is neither in the group nor in another jail, and
/// releases them once the camera has left them behind.
/// </summary>
public class ARJailManager : MonoBehaviour
{
	[SerializeField]
	private int m_maxJails = 3;
	[SerializeField]
	private float m_spawnProbability = 0.3f;
	/// <summary>
	/// Distance behind the camera after which a jail goes back to its pool.
	/// </summary>
	[SerializeField]
	private float m_deactivationDistance = 40.0f;

	private FixedSizeArray<ARCharacterJail> m_activeJails;

	private void OnDestroy()
	{
		m_activeJails = null;
	}

	/// <summary>
	/// On a new run the jails of the last one go back to the pool.
	/// </summary>
	public void Init()
	{
		if (m_activeJails == null)
		{
			m_activeJails = new FixedSizeArray<ARCharacterJail>(m_maxJails);
		}

		ARPoolsManager poolsManager = Singleton<REPoolsManager>.Instance as ARPoolsManager;
		while (m_activeJails.Count > 0)
		{
			poolsManager.ReleaseJail(m_activeJails.RemoveLast());
		}
	}

	/// <summary>
	/// Tries one of the jail places of the last block, with m_spawnProbability as its chance.
	/// </summary>
	public void TrySpawnJail(ARCharactersManager charactersManager)
	{
		Transform blockTransform;
		ARJailSpawnInfo[] spawnInfos = (Singleton<RELevelBuilder>.Instance as ARLevelBuilder).GetJailsSpawnInfo(out blockTransform);

		if (spawnInfos == null || spawnInfos.Length == 0 || m_activeJails.Count == m_activeJails.GetCapacity() || Random.Range(0f, 1f) > m_spawnProbability)
		{
			return;
		}

		// A random first type, so every missing character gets its turn.
		int typesCnt = Singleton<REResourcesManager>.Instance.m_charactersFactoryCenter.GetFactoriesCnt();
		int firstType = Random.Range(0, typesCnt);
		for (int i = 0; i < typesCnt; ++i)
		{
			int characterType = (firstType + i) % typesCnt;
			if (!charactersManager.IsCharacterInGame(characterType) && !IsJailed(characterType))
			{
				ARCharacterJail jail = (Singleton<REPoolsManager>.Instance as ARPoolsManager).GetJail();
				jail.Init(blockTransform.TransformPoint(spawnInfos[Random.Range(0, spawnInfos.Length)].position), characterType);
				m_activeJails.Add(jail);
				return;
			}
		}
	}

	public void UpdateObjectsRelease(Vector3 cameraPosition)
	{
		ARPoolsManager poolsManager = Singleton<REPoolsManager>.Instance as ARPoolsManager;
		for (int i = m_activeJails.Count - 1; i > -1; --i)
		{
			ARCharacterJail jail = m_activeJails[i];
			if (cameraPosition.x - jail.m_spawnPosition.x > m_deactivationDistance)
			{
				m_activeJails.SwapWithLastAndRemove(i);
				poolsManager.ReleaseJail(jail);
			}
		}
	}

	private bool IsJailed(int characterType)
	{
		for (int i = m_activeJails.Count - 1; i > -1; --i)
		{
			if (m_activeJails[i].GetCharacterType() == characterType)
			{
				return true;
			}
		}
		return false;
	}
}
