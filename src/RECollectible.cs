using UnityEngine;

/// <summary>
/// Pooled pickup, placed by its path. A derived collectible says what collecting it does; it is
/// collected at most once until it is reset.
/// </summary>
public abstract class RECollectible : MonoBehaviour, IPoolableObject
{
	[System.NonSerialized]
	public bool m_wasCollected;

	[SerializeField]
	protected Renderer[] m_renderers;
	[SerializeField]
	protected REICollectibleDetector m_collectibleDetector;

	[Header("FX")]
	public int m_fxID;
	protected ParticleSystem[] m_collectedFXs;

	[System.NonSerialized]
	public Vector3 m_spawnPosition;
	protected RECollectiblePath m_collectiblePath;

	[Header("Shadow")]
	[SerializeField]
	protected int m_shadowID = -1;
	protected RESimpleShadowPlane m_shadow;

	void OnDestroy()
	{
		m_renderers = null;
		m_collectibleDetector = null;
		m_collectedFXs = null;
		m_collectiblePath = null;
		m_shadow = null;
	}

	/// <summary>
	/// Shows the collectible at position and makes it collectable again. A shadow is laid on the
	/// ground below it when it has one and its path (if any) uses shadows.
	/// </summary>
	public void Init(Vector3 position, RECollectiblePath path)
	{
		m_wasCollected = false;
		m_spawnPosition = position;
		m_collectiblePath = path;

		gameObject.SetActive(true);
		transform.localPosition = position;

		for (int i = 0, iMax = m_renderers.Length; i < iMax; ++i)
		{
			m_renderers[i].enabled = true;
		}

		m_collectibleDetector.Init(this);
		m_collectibleDetector.Enable();

		if (m_shadowID > -1 && (path == null || path.UseShadows))
		{
			REGlobalRaycastManager raycastManager = Singleton<REGlobalRaycastManager>.Instance;
			Vector3 groundPoint = Vector3.zero;
			Vector3 groundNormal = Vector3.up;
			if (raycastManager.RaycastAgainstGroundNoTrigger(position, ref groundPoint, ref groundNormal, raycastManager.m_groundRaycast.distance, false))
			{
				m_shadow = Singleton<REPoolsManager>.Instance.GetSimpleShadow(m_shadowID);
				if (m_shadow != null)
				{
					m_shadow.Init(groundPoint, groundNormal, 1f);
				}
			}
		}
	}

	public abstract void TryToCollect();

	public abstract void ResetObject();
}
