using UnityEngine;

/// <summary>
/// Property attributes - allow to draw resource paths
/// </summary>
public class AudioClipResourceNameAttribute : PropertyAttribute
{
    /// <summary>
    /// This has no data. It marks a field for a custom editor drawer.
    /// </summary>
    public AudioClipResourceNameAttribute()
    {
        
    }
}
