/*
 * Holds the flying-mode tuning values; its preload override only defers to the base
 * gameplay-change panel load.
 */
using UnityEngine;

/// <summary>
/// AR flying gameplay info.
/// </summary>
public class ARFlyingGameplayInfo : ARILandscapeGameplayInfo 
{
	public Vector2 m_jumpForceCoef;
	public float m_maxHeight = 0.0f;
	public float m_floatingForce = 50f;
	public float m_cameraTargetHeightOffset = 10f;
	
    public override void PreloadResources()
    {
        base.PreloadResources();
    }
}
