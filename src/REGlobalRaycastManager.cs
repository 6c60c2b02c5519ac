using UnityEngine;

public class REGlobalRaycastManager : Singleton<REGlobalRaycastManager> {

	[System.Serializable]
	public class GlobalRaycastInfo {
		public LayerMask mask;
		public float distance;
		public Vector3 direction;
		public bool use2DPhysics = true;
	}
	public GlobalRaycastInfo m_groundRaycast;

	public RaycastHit2D[] m_raycastHits;

	[SerializeField]
	int m_maxHits = 3;

	void OnDestroy() {
		m_groundRaycast = null;
	}
	void Awake()
	{
		// Only the first instance sets the singleton and allocates the hit buffer; later ones keep
		// m_raycastHits null.
		if (s_instance == null)
		{
			s_instance = this;

			//Use an array for hits (RaycastHit2D[])
			m_raycastHits = new RaycastHit2D[m_maxHits];
		}
	}

	/// <summary>
	/// Casts the ground ray (along its direction, or against it when invertDirection is set) from
	/// origin over maxDistance; the first hit that is not a trigger gives hitPoint and hitNormal.
	/// </summary>
	public bool RaycastAgainstGroundNoTrigger(Vector3 origin, ref Vector3 hitPoint, ref Vector3 hitNormal, float maxDistance, bool invertDirection)
	{
		Vector2 direction = invertDirection ? -m_groundRaycast.direction : m_groundRaycast.direction;
		int hitsCnt = Physics2D.RaycastNonAlloc(origin, direction, m_raycastHits, maxDistance, m_groundRaycast.mask.value);
		for (int i = 0; i < hitsCnt; ++i)
		{
			if (!m_raycastHits[i].collider.isTrigger)
			{
				hitPoint = m_raycastHits[i].point;
				hitNormal = m_raycastHits[i].normal;
				return true;
			}
		}
		return false;
	}
}
