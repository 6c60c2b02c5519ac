using UnityEngine;

/// <summary>
/// Pooled path of collectibles laid out from a RECollectiblePathInfo, with its additional parts.
/// It holds what it took from the pools and gives it back on reset.
/// </summary>
public class RECollectiblePath : MonoBehaviour, IPoolableObject
{
	[SerializeField]
	private int m_maxCollectibles = 20;
	[SerializeField]
	private int m_maxAdditionalParts = 5;

	private FixedSizeArray<RECollectible> m_collectibles;
	private FixedSizeArray<RECollectiblePathAdditionalPart> m_additionalParts;

	/// <summary>
	/// Collectible pool of every collectible of the path.
	/// </summary>
	private int m_collectibleType;
	private int m_collectedCnt;
	private bool m_useShadows;

	/// <summary>
	/// X where the path ends.
	/// </summary>
	[System.NonSerialized]
	public float m_endX;

	void OnDestroy()
	{
		if (m_collectibles != null)
		{
			m_collectibles.Clear();
			m_collectibles = null;
		}

		if (m_additionalParts != null)
		{
			m_additionalParts.Clear();
			m_additionalParts = null;
		}
	}

	/// <summary>
	/// Lays the path out at position: one collectible of collectibleType per collectible position
	/// (as many as the pool gives) and, unless partType is -1, one part of that type per part
	/// position, dressed for the current landscape.
	/// </summary>
	public void Init(Vector3 position, RECollectiblePathInfo pathInfo, int collectibleType, int partType)
	{
		if (m_collectibles == null)
		{
			m_collectibles = new FixedSizeArray<RECollectible>(m_maxCollectibles);
			m_additionalParts = new FixedSizeArray<RECollectiblePathAdditionalPart>(m_maxAdditionalParts);
		}

		gameObject.SetActive(true);
		transform.localPosition = position;
		m_endX = position.x + pathInfo.m_width;
		m_useShadows = pathInfo.m_useShadows;
		m_collectibleType = collectibleType;
		m_collectedCnt = 0;

		REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;

		int collectiblesCnt = Mathf.Min(pathInfo.m_collectiblesLocalPosition.Length, m_maxCollectibles);
		for (int i = 0; i < collectiblesCnt; ++i)
		{
			RECollectible collectible = poolsManager.GetCollectibleObject(collectibleType);
			if (collectible == null)
			{
				break;
			}
			collectible.Init(transform.TransformPoint(pathInfo.m_collectiblesLocalPosition[i]), this);
			m_collectibles.Add(collectible);
		}

		if (partType > -1)
		{
			RELevelBuilder levelBuilder = Singleton<RELevelBuilder>.Instance;
			RELevelMaterialsManager materialsManager = Singleton<RELevelMaterialsManager>.Instance;
			bool changeFxColor = levelBuilder.MustChangeCurrentLandscapePathPartFx();
			Color fxColor = levelBuilder.GetCurrentLandscapePathPartFxColor();

			int partsCnt = Mathf.Min(pathInfo.m_additionnalPartsLocalPositions.Length, m_maxAdditionalParts);
			for (int i = 0; i < partsCnt; ++i)
			{
				RECollectiblePathAdditionalPart part = poolsManager.GetCollectiblePathPart(partType);
				if (part == null)
				{
					break;
				}
				part.Init(pathInfo.m_additionnalPartsLocalPositions[i], transform);
				materialsManager.SetCollectiblePathPartMaterials(part);
				part.ChangePathPartFxColor(changeFxColor, fxColor);
				m_additionalParts.Add(part);
			}
		}
	}

	public void ResetObject()
	{
		REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;

		if (m_collectibles != null)
		{
			for (int i = m_collectibles.Count - 1; i > -1; --i)
			{
				poolsManager.ReleaseCollectible(m_collectibleType, m_collectibles[i]);
			}
			m_collectibles.Clear();

			for (int i = m_additionalParts.Count - 1; i > -1; --i)
			{
				poolsManager.ReleaseCollectiblePathPart(m_additionalParts[i]);
			}
			m_additionalParts.Clear();
		}

		gameObject.SetActive(false);
	}

	public void OnCollectibleCollected()
	{
		++m_collectedCnt;
	}

	public bool WasFullyCollected
	{
		get
		{
			return m_collectedCnt == m_collectibles.Count;
		}
	}

	public bool UseShadows
	{
		get
		{
			return m_useShadows;
		}
	}
}
