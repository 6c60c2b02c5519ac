using UnityEngine;

/// <summary>
/// Property attributes - allow to draw resource paths
/// </summary>
public class ResourcePathAttribute : PropertyAttribute
{
    /// <summary>
    /// Marker attribute with no data for drawing a resource path field.
    /// </summary>
    public ResourcePathAttribute()
    {

    }
}
