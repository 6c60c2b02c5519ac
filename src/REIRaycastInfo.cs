/*
 * Serialized raycast settings shared by subclasses, plus runtime-only timing and position state
 * that is not serialized.
 */
using UnityEngine;

[System.Serializable]
public abstract class REIRaycastInfo
{
    public float raycastLength;
    public LayerMask raycastMask;
    public float raycastFreq = -1;
    
    [System.NonSerialized]
    public float lastTryTime;
    [System.NonSerialized]
    public Vector3 lastRaycastPosition;
}
