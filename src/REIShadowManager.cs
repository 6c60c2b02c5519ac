/*
 * Base component holding the shadow plane, default offset, normal and scale factor for shadow
 * managers; OnDestroyCommon drops the plane reference.
 */
using UnityEngine;

public abstract class REIShadowManager : MonoBehaviour
{
	[SerializeField]
	protected Vector3 m_defaultShadowOffset;
	
	[SerializeField]
	protected Vector3 m_defaultShadowNormal;

	[SerializeField]
	protected REShadowPlane m_shadowPlane;
	
	[SerializeField]
	protected float m_scaleCoef = 0.06f;
	
	public void OnDestroyCommon()
	{
		m_shadowPlane = null;
	}
}
