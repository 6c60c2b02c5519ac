/*
 * Casts a 2D ray from a position plus offset into a reused hit buffer and records the distance and
 * normal of the first hit on a non-trigger collider. ForceRaycastNoTrigger casts on every call,
 * while GetLastHitNoTrigger casts at most once per raycastFreq seconds and otherwise returns the
 * previous buffer. A distance of -1 means no solid hit, which HasHit checks.
 */
using UnityEngine;

[System.Serializable]
public class RERaycastInfo2D : REIRaycastInfo
{
    public Vector2 raycastOriginOffset;
    public Vector2 direction;
    
    [System.NonSerialized]
    public RaycastHit2D[] lastHits;
    [System.NonSerialized]
    public float distance;
    [System.NonSerialized]
    public Vector3 normal;
    [SerializeField]
    private int m_maxHits = 3;

    public bool HasHit
    {
        get
        {
            return distance > -1;
        }
    }
    
    public RaycastHit2D[] ForceRaycastNoTrigger(Vector3 currentPosition)
    {
        if(lastHits == null)
        {
            // Allocated once, on first use; later casts overwrite the same buffer.
            lastHits = new RaycastHit2D[m_maxHits];
        }

        Vector2 l_origin = new Vector2(currentPosition.x, currentPosition.y) + raycastOriginOffset;
        int l_numHits = Physics2D.RaycastNonAlloc(l_origin, direction, lastHits, raycastLength, raycastMask.value);


        if (l_numHits == 0)
        {
            distance = -1;
            // Returns null rather than the buffer, which may still hold hits from an earlier cast.
            return null;
        }

        //ignore collision with triggers
        for (int i = 0; i < l_numHits; ++i)
        {
            // Hits are checked in order from the origin, so the first non-trigger collider wins;
            // triggers or null colliders before it leave distance at -1.
            if (lastHits[i].collider != null)
            {
                if (lastHits[i].collider.isTrigger)
                {
                    distance = -1;
                }
                else
                {
                    distance = (lastHits[i].point - l_origin).magnitude;
                    normal = lastHits[i].normal;
                    break;
                }
            }
            else
            {
                distance = -1;
            }
        }

        lastTryTime = Time.time;
        lastRaycastPosition = currentPosition;

        return lastHits;
    }

    public RaycastHit2D[] GetLastHitNoTrigger(Vector3 currentPosition)
    {
        // Example: with raycastFreq 0.15 and a cast at time 2.0, calls up to 2.15 return the
        // previous buffer untouched; the default -1 makes every call cast.
        if(Time.time - lastTryTime > raycastFreq)
        {
            if(lastHits == null)
            {
                lastHits = new RaycastHit2D[m_maxHits];
            }

            Vector2 l_origin = new Vector2(currentPosition.x, currentPosition.y) + raycastOriginOffset;
            distance = -1;
            int l_numHits = Physics2D.RaycastNonAlloc(l_origin, direction, lastHits, raycastLength, raycastMask.value);

            if(l_numHits == 0)
            {
                distance = -1;
                return null;
            }
            else
            {
                //ignore collision with triggers
                for(int i = 0; i < l_numHits; ++i)
                {
                    if(lastHits[i].collider != null) 
                    { 
                        if (lastHits[i].collider.isTrigger)
                        {
                            distance = -1;
                        }
                        else
                        {
                            distance = (lastHits[i].point - l_origin).magnitude;
                            normal = lastHits[i].normal;
                            break;
                        }
                    }
                    else
                    {
                        distance = -1;
                    }
                }
            }

            lastTryTime = Time.time;
            lastRaycastPosition = currentPosition;
        }

        return lastHits;
    }

    public void Reset()
    {
        // The next throttled call then casts as soon as Time.time is above zero.
        lastTryTime = -raycastFreq;
    }
}
