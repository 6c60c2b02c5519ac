/*
 * Holds a path's width, the local positions of its collectibles and additional parts, and a
 * shadows flag.
 */
using UnityEngine;

public class RECollectiblePathInfo : MonoBehaviour
{
	public float m_width;

	public Vector3[] m_collectiblesLocalPosition;

	public Vector3[] m_additionnalPartsLocalPositions;

	public bool m_useShadows = true;

	void OnDestroy() {
		m_collectiblesLocalPosition = null;
		m_additionnalPartsLocalPositions = null;
	}
}
