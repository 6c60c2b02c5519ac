/*
 * Gives access to the mesh, material and prefab containers used for playable characters, and
 * forwards skin changes and preloads to the per-character factories. Factories are indexed
 * directly by character ID, so m_factoriesInfo must be ordered so that each position matches the
 * character's m_characterID.
 */
using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;
using UnityEngine;

public class ARPlayableCharacterFactoryCenter : FactoryCenter
{
    /// <summary>
    /// These values index m_resourcesPackContainers; the order differs from the group object
    /// center's, so each center lays out its containers to match its own enum.
    /// </summary>
    public enum ResourcePacksIDs
    {
        MESHES,
        MATERIALS,
        PREFABS
    }
    // ---------------------------------- Config method ----------------------------------
    //- Called whenever it is needed to change the character outfit, materials with the given skinID...
    public void ChangeConfig(ARPlayableCharacter character, int skinID)
    {
        m_factoriesInfo[character.m_characterID].factory.ChangeConfig(character, skinID);
    }

    public void PreloadConfigsForAllFactories(int skinID)
    {
        // Every factory is cast to ARCharacterFactory and asked to preload resources for the same
        // skin ID.
        for (int i = m_factoriesInfo.Length - 1; i > -1; i--)
        {
            (m_factoriesInfo[i].factory as ARCharacterFactory).PreloadConfigResources(skinID, this);
        }
    }

    public void PreloadConfig(int characId, int skinID)
    {
        (m_factoriesInfo[characId].factory as ARCharacterFactory).PreloadConfigResources(skinID, this);
    }

    // ---------------------------------- Getters ----------------------------------
    public ResourcePackContainer GetMeshResourcesContainer()
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.MESHES];
    }

    public void LoadMeshAsync(int meshID)
    {
        m_resourcesPackContainers[(int)ResourcePacksIDs.MESHES].LoadResourceAsync(meshID);
    }

    public Mesh GetMesh(int meshID)
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.MESHES].GetResource<Mesh>(meshID);
    }

    /// <summary>
    /// Takes the config at index skinId from the character's factory and passes it, with the
    /// materials container, to that factory's demo setup.
    /// </summary>
    public void SetMaterialsForDemo(ARDemoCharacter character, int skinId)
    {
        ARCharacterFactory currentFactory = m_factoriesInfo[character.m_characterID].factory as ARCharacterFactory;

        IFactoryConfig config = currentFactory.GetFactoryConfigByIdx(skinId);

        currentFactory.SetConfigDemo(character, config, m_resourcesPackContainers[(int)ResourcePacksIDs.MATERIALS]);
    }

    public Material GetMaterial(int materialID)
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.MATERIALS].GetResource<Material>(materialID);
    }

    public void LoadMaterialAsync(int materialID)
    {
        m_resourcesPackContainers[(int)ResourcePacksIDs.MATERIALS].LoadResourceAsync(materialID);
    }

    public GameObject GetBasePrefab(int prefabID)
    {
        return m_resourcesPackContainers[(int)ResourcePacksIDs.PREFABS].GetResource<GameObject>(prefabID);
    }

    public void LoadPrefabAsync(int prefabID)
    {
        m_resourcesPackContainers[(int)ResourcePacksIDs.PREFABS].LoadResourceAsync(prefabID);
    }

    /// <summary>
    /// Only the prefabs container is asked to preload for the given scene.
    /// </summary>
    public void TryLoadPrefabsOnSceneLoad(int sceneLoaded)
    {
        m_resourcesPackContainers[(int)ResourcePacksIDs.PREFABS].TryPreloadResources(sceneLoaded);
    }


    //--------------------------------------------------------------------------
}
