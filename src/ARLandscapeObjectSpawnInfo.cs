/*
 * Serializable spawn descriptors for block elements: a jail carries a ground normal that starts as
 * world up, and an accelerator carries its speed coefficient.
 */
using UnityEngine;

[System.Serializable]
public class ARJailSpawnInfo : REBlockElementSpawnInfo
{
    public Vector3 groundNormal;

    public ARJailSpawnInfo(Vector3 position) : base(position)
    {
        this.groundNormal = Vector3.up;
    }
}
[System.Serializable]
public class ARAcceleratorSpawnInfo : REBlockElementSpawnInfo
{
    public float speedCoef;

    public ARAcceleratorSpawnInfo(Vector3 position, float speedCoef) : base(position)
    {
        this.speedCoef = speedCoef;
    }
}
