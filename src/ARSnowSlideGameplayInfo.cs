/*
 * Holds the snow-slide settings; preloading also starts loading the wave resource numbered by
 * m_bigWaveResourceID.
 */
using UnityEngine;

/// <summary>
/// A snow slide gameplay info.
/// </summary>
public class ARSnowSlideGameplayInfo : ARILandscapeGameplayInfo
{
    public Vector3 m_snowWaveStartingOffset;
    /// <summary>
    /// The default of 1 picks a different wave resource than the lava mode's 0.
    /// </summary>
    public int m_bigWaveResourceID = 1;
    public float m_waveSpeedCoef = 0.98f;

    public override void PreloadResources()
    {
        base.PreloadResources();

        (Singleton<REResourcesManager>.Instance as ARResourcesManager).m_specificGameplaysFactoryCenter.LoadWaveAsync(m_bigWaveResourceID);
    }
}
