using UnityEngine;

/// <summary>
/// Lays the collectible paths of each block the level builder adds and gives them back to the pool
/// once the reference position has left them behind.
/// </summary>
public class RECollectibleManager : MonoBehaviour
{
	public int m_maxActivePaths = 20;

	[Header("Activation/Deactivation")]
	public float m_deactivationDistance = 40f;
	public float m_objectsReleaseCheckTime = 0.2f;
	private float m_lastObjectReleaseCheckTime = 0f;

	private FixedSizeArray<RECollectiblePath> m_activePaths;

	void OnDestroy()
	{
		if (m_activePaths != null)
		{
			m_activePaths.Clear();
			m_activePaths = null;
		}
	}

	/// <summary>
	/// On a new level, the paths still active go back to the pool.
	/// </summary>
	public void Init()
	{
		if (m_activePaths == null)
		{
			m_activePaths = new FixedSizeArray<RECollectiblePath>(m_maxActivePaths);
		}
		else
		{
			REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;
			for (int i = m_activePaths.Count - 1; i > -1; --i)
			{
				poolsManager.ReleaseCollectiblePath(m_activePaths[i]);
			}
			m_activePaths.Clear();
		}

		m_lastObjectReleaseCheckTime = 0f;
	}

	/// <summary>
	/// Lays a path on each path spawn point of the block just built: the premade path if the point
	/// names one, else a random path of the landscape that fits the point's width. The point may
	/// hide the landscape's additional parts.
	/// </summary>
	public void OnBlockAdded()
	{
		Transform blockTransform;
		RELevelBuilder levelBuilder = Singleton<RELevelBuilder>.Instance;
		RECollectiblePathSpawnInfo[] spawnInfos = levelBuilder.GetCollectiblePathsLocalPosition(out blockTransform);

		REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
		REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;
		RELandscapeInfo landscape = levelBuilder.GetCurrentLandscapeInfo();
		int collectibleTypesCnt = resourcesManager.m_collectiblesInfos.GetResourcesCount();

		for (int i = 0; i < spawnInfos.Length && m_activePaths.Count < m_maxActivePaths; ++i)
		{
			RECollectiblePathSpawnInfo spawnInfo = spawnInfos[i];
			RECollectiblePathInfo pathInfo = spawnInfo.PremadeChoice > -1 ? resourcesManager.GetPathInfo(spawnInfo.PremadeChoice) : resourcesManager.GetRandomPathInfo(spawnInfo.maxWitdh, landscape);
			if (pathInfo == null)
			{
				continue;
			}

			RECollectiblePath path = poolsManager.GetCollectiblePath();
			if (path == null)
			{
				return;
			}

			// The block's preferred collectible type, else any type.
			int collectibleType = levelBuilder.GetPathPreferredType();
			if (collectibleType < 0)
			{
				collectibleType = Random.Range(0, collectibleTypesCnt);
			}
			int partType = spawnInfo.hideAdditionalParts ? -1 : levelBuilder.GetCurrentLandscapeCollectiblePartType();

			path.Init(blockTransform.TransformPoint(spawnInfo.position), pathInfo, collectibleType, partType);
			m_activePaths.Add(path);
		}
	}

	/// <summary>
	/// Checked every m_objectsReleaseCheckTime: a path goes back to the pool when its end is
	/// m_deactivationDistance behind the reference position, or as soon as it is behind when all
	/// its collectibles were collected.
	/// </summary>
	public void UpdateManager(Vector3 referencePosition, float currentTime)
	{
		if (currentTime - m_lastObjectReleaseCheckTime <= m_objectsReleaseCheckTime)
		{
			return;
		}
		m_lastObjectReleaseCheckTime = currentTime;

		REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;
		for (int i = m_activePaths.Count - 1; i > -1; --i)
		{
			RECollectiblePath path = m_activePaths[i];
			float distanceBehind = referencePosition.x - path.m_endX;
			if (distanceBehind > m_deactivationDistance || (distanceBehind > 0f && path.WasFullyCollected))
			{
				m_activePaths.SwapWithLast(i);
				m_activePaths.RemoveLast();
				poolsManager.ReleaseCollectiblePath(path);
			}
		}
	}
}
