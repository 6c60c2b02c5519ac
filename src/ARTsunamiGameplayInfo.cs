/*
 * Holds the tsunami tuning values; its preload override first runs the base panel load, then
 * starts loading the wave resource given by m_tsunamiResourceID.
 */
using UnityEngine;

/// <summary>
/// AR tsunami gameplay info.
/// </summary>
public class ARTsunamiGameplayInfo : ARILandscapeGameplayInfo 
{
	public Vector3 m_waveStartingOffset;
	public int m_tsunamiResourceID = 2;
	
	public override void PreloadResources()
    {
        base.PreloadResources();
        
        (Singleton<REResourcesManager>.Instance as ARResourcesManager).m_specificGameplaysFactoryCenter.LoadWaveAsync(m_tsunamiResourceID);
    }
}
