/*
 * Holds the lava-wave settings and preloads the wave resource picked by m_bigWaveResourceID.
 */
using UnityEngine;

/// <summary>
/// A lavawave gameplay info.
/// </summary>
public class ARLavawaveGameplayInfo : ARILandscapeGameplayInfo
{
	/// <summary>
	/// Defaults to 0 here, while snow slide and tsunami default to 1 and 2.
	/// </summary>
	public int m_bigWaveResourceID = 0;
	public Vector3 m_lavaOffset;
	public float m_waveSpeedCoef = 0.98f;

    public override void PreloadResources()
    {
        base.PreloadResources();

        (Singleton<REResourcesManager>.Instance as ARResourcesManager).m_specificGameplaysFactoryCenter.LoadWaveAsync(m_bigWaveResourceID);
    }
}
