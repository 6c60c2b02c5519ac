using UnityEngine;

/// <summary>
/// Places a ground shadow under a 2D character from a raycast, hiding it when too close to the
/// ground and clipping it away when the ray misses.
/// </summary>
public class REShadowManager2D : REIShadowManager
{
	void OnDestroy()
	{
		m_raycastInfo = null;
		OnDestroyCommon();
	}
	
	private RERaycastInfo2D m_raycastInfo; // on sauvegarde un pointeur pour éviter de rappeler GetLastHit()
	
	private Vector3 m_lastPositionDuringHit;
	private float m_lastHitDistance;
	
	public float m_minDistanceFromGroundToDisplay = 0.5f;

	public void Init(RERaycastInfo2D raycastInfo)
	{
		m_lastPositionDuringHit = Vector3.zero;
		Enable();
		m_shadowPlane.Init(m_defaultShadowNormal);
		m_raycastInfo = raycastInfo;
		m_raycastInfo.Reset();
	}
	
	public void UpdateShadow(Vector3 currentPosition, bool displayShadow)
	{
		// Refreshes the raycast data read below.
		m_raycastInfo.GetLastHitNoTrigger(currentPosition);
		
		// on remplace les appels à HasHit par m_raycastInfo.HasHit pour optimiser les performances
		if (m_raycastInfo.HasHit == false)
		{
			m_shadowPlane.Clip();
		}
		else
		{
			m_lastHitDistance = m_raycastInfo.distance;
			m_lastPositionDuringHit = m_raycastInfo.lastRaycastPosition;
			// si le perso est trop bas, on n'affiche pas l'ombre (sauf s'il marche)
			if (m_raycastInfo.distance < m_minDistanceFromGroundToDisplay && !displayShadow)
			{
				// on fait en sorte de réparer le mesh, si besoin
				if (m_shadowPlane.m_clipDirection != 0)
				{
					m_shadowPlane.ResetMesh();
				}
				
				// si l'ombre est affichée, stop !
				if (m_shadowPlane.m_renderer.enabled)
					m_shadowPlane.m_renderer.enabled = false;
				
				return;
			}
			
			// sinon, on l'affiche
			if (m_shadowPlane.m_renderer.enabled == false)
				m_shadowPlane.m_renderer.enabled = true;
			
			// on peut faire ses clips, et UV animation du coup
			if (m_shadowPlane.m_clipDirection != 0)
			{
				m_shadowPlane.UnClip();
			}
		}
		
		Vector3 difference = currentPosition - m_lastPositionDuringHit;
		
		Vector3 normal;
		if (m_raycastInfo.HasHit)
		{
			normal = m_raycastInfo.normal;
		}
		else
		{
			normal = m_defaultShadowNormal;
		}
		
		float yDelta;
		// A negative distance is read as no current hit, so the last hit distance is reused to
		// keep the shadow in place.
		if (m_raycastInfo.distance < 0)
		{
			yDelta = m_lastHitDistance + m_raycastInfo.raycastOriginOffset.y + difference.y + (difference.x * normal.x);
		}
		else
		{
			yDelta = m_raycastInfo.distance + m_raycastInfo.raycastOriginOffset.y + difference.y + (difference.x * normal.x);
		}
		// The plane drops by yDelta and grows with it; with m_scaleCoef 0.06 and yDelta 5 the
		// scale is 1.3 times the default.
		Vector3 newPosition = Vector3.down * yDelta + m_defaultShadowOffset;
		
		m_shadowPlane.UpdateShadow(newPosition, normal, 1f + yDelta * m_scaleCoef);
	}
	
	public void Enable()
	{
		m_shadowPlane.m_renderer.enabled = true;
	}
	
	public void Disable()
	{
		m_shadowPlane.m_renderer.enabled = false;
	}
}
