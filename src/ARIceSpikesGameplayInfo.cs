using UnityEngine;

/// <summary>
/// AR ice spikes gameplay info.
/// </summary>
public class ARIceSpikesGameplayInfo : ARILandscapeGameplayInfo
{
    public Vector2 m_jumpForceCoef;
	
    /// <summary>
    /// Only the shared change panel is loaded; this variant adds nothing.
    /// </summary>
    public override void PreloadResources()
    {
        base.PreloadResources();
    
    }
}
