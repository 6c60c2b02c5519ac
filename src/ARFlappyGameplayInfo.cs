/*
 * Holds the flappy-mode settings and extends preloading so that it also starts the asynchronous
 * bat load after the base panel load.
 */
using UnityEngine;

/// <summary>
/// AR flappy gameplay info.
/// </summary>
public class ARFlappyGameplayInfo : ARILandscapeGameplayInfo 
{
    /// <summary>
    /// The jump coefficient defaults to (0, 1), a purely vertical scale.
    /// </summary>
    [Header("Flappy")]
    public Vector2 m_jumpForceCoef = Vector2.up;
	
    public override void PreloadResources()
    {
        base.PreloadResources();

        ARResourcesManager resourcesMgr = Singleton<REResourcesManager>.Instance as ARResourcesManager;

        resourcesMgr.m_specificGameplaysFactoryCenter.LoadBatAsync();
    }
}
