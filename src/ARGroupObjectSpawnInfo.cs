using UnityEngine;

/// <summary>
/// Group object spawn info.
/// </summary>
[System.Serializable]
public class ARGroupObjectSpawnInfo : REBlockElementSpawnInfo
{
    /// <summary>
    /// Surface normal under the object; the constructor starts it at Vector3.up, i.e. flat ground.
    /// </summary>
    public Vector3 groundNormal;

    /// <summary>
    /// Attach the group object to renderer parent and not to the root of the map.
    /// </summary>
    public bool attachToRendererParent;

    public ARGroupObjectSpawnInfo(Vector3 position)
        : base(position)
    {
        this.groundNormal = Vector3.up;
    }
}
