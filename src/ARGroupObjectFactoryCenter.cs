/*
 * Gives typed access to the three resource pack containers used for group objects and prepares
 * their resources before instantiation. The preload and load methods walk the same config in the
 * same way. For each mesh config they fetch the replacement mesh and every material, using the
 * factory's variant offset rule, and then fetch the idle sound and the triggered sound, which is
 * first mapped through the ambient sounds manager. PreloadGroupObjectResources only starts async
 * loads, while LoadGroupObjectResources loads synchronously, so either can be called before the
 * factory reads these assets.
 */
using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;
using UnityEngine;

public class ARGroupObjectFactoryCenter : FactoryCenter
{
    /// <summary>
    /// The enum values index m_resourcesPackContainers, so the containers must be arranged in this
    /// order: prefabs, base meshes, materials.
    /// </summary>
    public enum ResourcePacksIDs
    {
        PREFABS,
        MESHES_BASE,
        MATERIALS,
    }
    // ---------------------------------- Getters ----------------------------------
    public ResourcePackContainer GetBasePrefabsPackContainer()
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.PREFABS];
    }

    /// <summary>
    /// Returns the first resource pack inside the prefabs container, or null if that pack is not a
    /// GameobjectResourcePack.
    /// </summary>
    public GameobjectResourcePack GetBasePrefabResourcePack()
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.PREFABS].m_resourcesPack[0].m_resourcePack as GameobjectResourcePack;
    }

    public ResourcePackContainer GetMeshBasePackContainer()
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.MESHES_BASE];
    }

    public Mesh GetBaseMesh(int meshID)
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.MESHES_BASE].GetResource<Mesh>(meshID);
    }

    public Material GetMaterial(int materialID)
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.MATERIALS].GetResource<Material>(materialID);
    }

    /// <summary>
    /// Maps the external factory ID to a position through m_factoryIdToIdx, then passes variant as
    /// the material ID offset of ARGroupObjectFactory.ChangeConfig.
    /// </summary>
    public void ChangeConfig(int factoryID, Object prefabInstance, int configIdx, int variant)
    {
        (m_factoriesInfo[m_factoryIdToIdx[factoryID]].factory as ARGroupObjectFactory).ChangeConfig(prefabInstance, configIdx, variant);
    }

    public void PreloadGroupObjectResources(int groupObjectID, int variant)
    {
        // Configs are always read from the first registered factory, so groupObjectID is a config
        // index within that factory.
        ARGroupObjectFactoryConfig groupObjectConfig = m_factoriesInfo[0].factory.GetFactoryConfigByIdx(groupObjectID) as ARGroupObjectFactoryConfig;

        ResourcePackContainer meshResources = m_resourcesPackContainers[(int)ResourcePacksIDs.MESHES_BASE];
        ResourcePackContainer materialsResources = m_resourcesPackContainers[(int)ResourcePacksIDs.MATERIALS];

        for (int i = groupObjectConfig.MeshConfigsCnt - 1; i > -1; i--)
        {
            MeshConfig meshConfig = groupObjectConfig.GetMeshConfig(i);
            // A mesh ID of -1 or lower means the mesh is cleared, so nothing is loaded for it.
            if (meshConfig.m_changeMesh && meshConfig.m_meshID > -1)
            {
                meshResources.LoadResourceAsync<Mesh>(meshConfig.m_meshID);
            }

            if (meshConfig.m_changeMaterials)
            {
                // Every entry of m_materialIDs is requested, whatever the array's length.
                for(int j = meshConfig.m_materialIDs.Length - 1; j > -1; j--)
                {
                    // As in ChangeConfig in the factory, multiples of 100 are shared by all
                    // variants and not offset.
                    materialsResources.LoadResourceAsync<Material>(meshConfig.m_materialIDs[j] + (meshConfig.m_materialIDs[j] % 100 != 0 ? variant * ARGroupObjectFactory.C_MATERIAL_OFFSET_PER_VARIANT : 0));
                }
            }
        }

        // An ID of -1 or lower means there is no idle sound; a valid ID is loaded directly from
        // the shared audio clips container.
        if (groupObjectConfig.m_idleSoundID > -1)
        {
            REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
            resourcesManager.m_audioClipsResources.LoadResourceAsync<AudioClip>(groupObjectConfig.m_idleSoundID);
        }

        if (groupObjectConfig.m_triggeredSoundID > -1)
        {
            // The triggered sound ID is translated into an audio clip ID by the ambient sounds
            // manager; if that manager is missing or is not an ARAmbiantSoundsManager, no clip is
            // loaded.
            ARAmbiantSoundsManager soundsManager = REAmbiantSoundsManager.Instance as ARAmbiantSoundsManager;
            if (soundsManager != null)
            {
                int audioId = soundsManager.GetGroupObjectSoundID(groupObjectConfig.m_triggeredSoundID);

                REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
                resourcesManager.m_audioClipsResources.LoadResourceAsync<AudioClip>(audioId);
            }
        }
    }

    /// <summary>
    /// Synchronous counterpart of PreloadGroupObjectResources, with the same steps and skipping
    /// rules but using LoadResource instead of LoadResourceAsync.
    /// </summary>
    public void LoadGroupObjectResources(int groupObjectID, int variant)
    {
        ARGroupObjectFactoryConfig groupObjectConfig = m_factoriesInfo[0].factory.GetFactoryConfigByIdx(groupObjectID) as ARGroupObjectFactoryConfig;

        ResourcePackContainer meshResources = m_resourcesPackContainers[(int)ResourcePacksIDs.MESHES_BASE];
        ResourcePackContainer materialsResources = m_resourcesPackContainers[(int)ResourcePacksIDs.MATERIALS];

        for (int i = groupObjectConfig.MeshConfigsCnt - 1; i > -1; i--)
        {
            MeshConfig meshConfig = groupObjectConfig.GetMeshConfig(i);
            if (meshConfig.m_changeMesh && meshConfig.m_meshID > -1)
            {
                meshResources.LoadResource<Mesh>(meshConfig.m_meshID);
            }

            if (meshConfig.m_changeMaterials)
            {
                for (int j = meshConfig.m_materialIDs.Length - 1; j > -1; j--)
                {
                    materialsResources.LoadResource<Material>(meshConfig.m_materialIDs[j] + (meshConfig.m_materialIDs[j] % 100 != 0 ? variant * ARGroupObjectFactory.C_MATERIAL_OFFSET_PER_VARIANT : 0));
                }
            }
        }

        if (groupObjectConfig.m_idleSoundID > -1)
        {
            REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
            resourcesManager.m_audioClipsResources.LoadResource<AudioClip>(groupObjectConfig.m_idleSoundID);
        }

        if (groupObjectConfig.m_triggeredSoundID > -1)
        {
            ARAmbiantSoundsManager soundsManager = REAmbiantSoundsManager.Instance as ARAmbiantSoundsManager;
            if (soundsManager != null)
            {
                int audioId = soundsManager.GetGroupObjectSoundID(groupObjectConfig.m_triggeredSoundID);

                REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
                resourcesManager.m_audioClipsResources.LoadResource<AudioClip>(audioId);
            }
        }
    }
}
