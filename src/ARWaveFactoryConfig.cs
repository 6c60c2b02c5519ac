/*
 * Names a wave's prefab and sound IDs; the sound defaults to -1.
 */
using UnityEngine;
using UnityCustom.ResourcesManagement;
using UnityCustom.ResourcesManagement.Factories;

public class ARWaveFactoryConfig : BaseFactoryConfig
{
    public int m_prefabId;
    public int m_soundId = -1;
}
