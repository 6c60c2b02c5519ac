using UnityEngine;

/// <summary>
/// Property attributes - allow to draw resource paths
/// </summary>
public class ResourceNameCheckerAttribute : PropertyAttribute
{
    /// <summary>
    /// Marker attribute with no data for checking a resource name in the editor.
    /// </summary>
    public ResourceNameCheckerAttribute()
    {
        
    }
}
