/*
 * Prepares pooled wave objects from per-index configs. GetWavePrefab looks up a config's prefab
 * with its pool sizes. LoadPrefabInstanceAsync requests that prefab plus every material of each
 * mesh config flagged to change materials. ChangeConfig then puts materials and the config's sound
 * ID on a wave. Containers come from the resources manager singleton's specific-gameplays center.
 */
using UnityEngine;
using UnityCustom.ResourcesManagement;
using UnityCustom.ResourcesManagement.Factories;

public class ARWaveFactory : IResourceFactory
{
    public ARWaveFactory()
    {
    }

    public GameObject GetWavePrefab(int configIdx, out int startPoolSize, out int maxPoolSize)
    {
        // The config at configIdx must be an ARWaveFactoryConfig, or the as cast gives null and
        // reading m_prefabId throws.
        ARWaveFactoryConfig config = m_configs[configIdx] as ARWaveFactoryConfig;
        
        ARSpecificGameplaysFactoryCenter loadCenter = ((ARResourcesManager)REResourcesManager.Instance).m_specificGameplaysFactoryCenter;
        return loadCenter.GetPrefabsPackContainer().GetPoolableResource(config.m_prefabId, out startPoolSize, out maxPoolSize);
    }

    /// <summary>
    /// Waves are built by the pools from GetWavePrefab, never through the generic factory path.
    /// </summary>
    public override Object LoadPrefabInstance(int configIdx = 0)
    {
        throw new System.NotSupportedException();
    }

    public override void LoadPrefabInstanceAsync(int configIdx = 0)
    {
        ARWaveFactoryConfig config = m_configs[configIdx] as ARWaveFactoryConfig;
        ARSpecificGameplaysFactoryCenter loadCenter = ((ARResourcesManager)REResourcesManager.Instance).m_specificGameplaysFactoryCenter;

        // Walks renderer indices from last to first; mesh configs without m_changeMaterials add
        // nothing to load.
        for (int rendIdx = config.MeshConfigsCnt-1; rendIdx > -1; --rendIdx)
        {
            MeshConfig meshConfig = config.GetMeshConfig(rendIdx);

            if (meshConfig.m_changeMaterials)
            {
                // load materials
                for (int mtlIdx = meshConfig.m_materialIDs.Length-1; mtlIdx > -1; --mtlIdx)
                    loadCenter.GetMaterialPackContainer().LoadResourceAsync<Material>(meshConfig.m_materialIDs[mtlIdx]);
            }
        }

        // load prefab
        loadCenter.GetPrefabsPackContainer().LoadResourceAsync<GameObject>(config.m_prefabId);
    }

    public override void ChangeConfig(Object prefabInstance, int configIdx)
    {
        ARWaveFactoryConfig config = m_configs[configIdx] as ARWaveFactoryConfig;
        ARSpecificGameplaysFactoryCenter loadCenter = ((ARResourcesManager)REResourcesManager.Instance).m_specificGameplaysFactoryCenter;

        // The instance must be an ARIWave, or the as cast gives null and the first call on it
        // throws.
        ARIWave wave = prefabInstance as ARIWave;

        for (int rendIdx = config.MeshConfigsCnt - 1; rendIdx > -1; --rendIdx)
        {
            MeshConfig meshConfig = config.GetMeshConfig(rendIdx);

            // Only the first material ID of each flagged mesh config is applied, to the renderer
            // with the same index. For example, mesh config 1 with IDs {4, 7} sets material 4 on
            // renderer 1, though the async load requested both.
            if (meshConfig.m_changeMaterials)
            {
                // change materials
                Material mat = loadCenter.GetMaterialPackContainer().GetResource<Material>(meshConfig.m_materialIDs[0]);
                wave.SetMaterial(rendIdx, mat);
            }
        }

        // Set on every call, so a config left at the default passes -1 through.
        wave.SetSoundId(config.m_soundId);
    }
}
