/*
 * Ground raycasts for the character, built on the base class's m_raycastInfo entries. FEET is the
 * ground ray, and the next entry serves when gravity is inverted. Both cast methods fill the
 * entry's reused lastHits buffer through RaycastNonAlloc. They record the distance on the entry
 * (-1 when nothing is hit), along with the cast position and time, and GetGroundDistance reads
 * that distance back.
 */
using UnityEngine;

public class ARCharacterRaycast2D : RECharacterRaycast2D
{
	public enum RaycastsTypes
	{
		FEET
	}

	/// <summary>
	/// Casts from the character position plus the offset into a reused buffer of 3 hits, as
	/// RERaycastInfo2D sizes it, so no array is allocated per call; the nearest hit gives the distance.
	/// </summary>
	public RaycastHit2D[] ForceGroundRaycast()
	{
		RERaycastInfo2D groundRaycastInfo = m_raycastInfo[(int)RaycastsTypes.FEET];
		Vector3 charPos = transform.position;
		Vector2 raycastOrigin = new Vector2(charPos.x, charPos.y) + groundRaycastInfo.raycastOriginOffset;

		if (groundRaycastInfo.lastHits == null)
		{
			groundRaycastInfo.lastHits = new RaycastHit2D[3];
		}
		int hitCnt = Physics2D.RaycastNonAlloc(raycastOrigin, groundRaycastInfo.direction, groundRaycastInfo.lastHits,
		                                       groundRaycastInfo.raycastLength, groundRaycastInfo.raycastMask.value);
		if (hitCnt == 0)
		{
			groundRaycastInfo.distance = -1.0f;
			return null;
		}
		else if (groundRaycastInfo.lastHits[0].collider != null)
		{
			groundRaycastInfo.distance = (groundRaycastInfo.lastHits[0].point - raycastOrigin).magnitude;
		}
		groundRaycastInfo.lastRaycastPosition = charPos;
		groundRaycastInfo.lastTryTime = Time.time;
		return groundRaycastInfo.lastHits;
	}

	public RaycastHit2D[] GetLastGroundHitNoTrigger(float validityTime = -1.0f, bool isGravityInverted = false)
	{
		RERaycastInfo2D groundRaycastInfo = m_raycastInfo[(int)RaycastsTypes.FEET + (isGravityInverted ? 1 : 0)];
		// A negative validity always casts again. Otherwise a result younger than validityTime is
		// reused: with validity 0.1 and the last try 0.05 s ago, the stored hits come back
		// unchanged.
		if (validityTime < 0.0f || Time.time - groundRaycastInfo.lastTryTime > validityTime)
		{
			Vector3 charPos = transform.position;
			Vector2 raycastOrigin = new Vector2(charPos.x, charPos.y) + groundRaycastInfo.raycastOriginOffset;

			if (groundRaycastInfo.lastHits == null)
			{
				groundRaycastInfo.lastHits = new RaycastHit2D[3];
			}
			int hitCnt = Physics2D.RaycastNonAlloc(raycastOrigin, groundRaycastInfo.direction, groundRaycastInfo.lastHits,
			                                       groundRaycastInfo.raycastLength, groundRaycastInfo.raycastMask.value);
			// A miss returns before lastTryTime is updated, so the next call casts again rather
			// than reusing the miss.
			if (hitCnt == 0)
			{
				groundRaycastInfo.distance = -1.0f;
				return null;
			}
			else
			{
				// Hits are scanned in order for the first non-trigger collider, whose distance and
				// normal are stored. If every hit is a trigger, distance stays -1 but the buffer
				// is still returned.
				for (int i = 0; i < hitCnt; ++i)
				{
					if (groundRaycastInfo.lastHits[i].collider != null)
					{
						if (groundRaycastInfo.lastHits[i].collider.isTrigger)
						{
							groundRaycastInfo.distance = -1.0f;
						}
						else
						{
							groundRaycastInfo.distance = (groundRaycastInfo.lastHits[i].point - raycastOrigin).magnitude;
							groundRaycastInfo.normal = groundRaycastInfo.lastHits[i].normal;
							break;
						}
					}
					else
					{
						groundRaycastInfo.distance = -1.0f;
					}
				}
			}

			groundRaycastInfo.lastRaycastPosition = charPos;
			groundRaycastInfo.lastTryTime = Time.time;
		}
		return groundRaycastInfo.lastHits;
	}

	public float GetGroundDistance()
	{
		return m_raycastInfo[(int)RaycastsTypes.FEET].distance;
	}

	public RERaycastInfo2D GetGroundRaycastInfo()
	{
		return m_raycastInfo[(int)RaycastsTypes.FEET];
	}
}
