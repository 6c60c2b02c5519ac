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
}
