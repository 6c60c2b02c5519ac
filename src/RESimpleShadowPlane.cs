/*
 * Pooled shadow quad. Init aligns it to the normal, places it at the position plus m_shadowOffset,
 * scales it from the scale captured on its first Init so reuse does not compound scaling, and
 * shows it; ResetObject hides it.
 */
using UnityEngine;

public class RESimpleShadowPlane : MonoBehaviour, IPoolableObject
{
	[SerializeField]
	private Renderer m_renderer;
	
	public int m_shadowID;
	
	private Vector3 m_defaultScale;
	private bool m_isInit = false;
	
	public Vector3 m_shadowOffset = Vector3.up;
	
	void OnDestroy()
	{
		m_renderer = null;
	}
	
	public void Init(Vector3 position, Vector3 normal, float scaleCoef)
	{
		if (!m_isInit)
		{
			m_defaultScale = transform.localScale;
			m_isInit = true;
		}
		
		transform.up = normal;
		transform.localPosition = position + m_shadowOffset;
		transform.localScale = m_defaultScale * scaleCoef;
		m_renderer.enabled = true;
	}
	
	public void ResetObject()
	{
		m_renderer.enabled = false;
	}
}
