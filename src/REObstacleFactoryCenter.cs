using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;
using UnityEngine;

/// <summary>
/// Resolves prefab and material packs by configurable container indices; the materials container
/// defaults to index 1 and prefabs to index 0.
/// </summary>
public class REObstacleFactoryCenter : FactoryCenter
{
    /****  Public members  ****/
    //Pack Container Idx
    [Header("Pack Container Idx")]
    public int m_basePrefabsPackContainerIdx = 0;
    
    //Prefabs Pack Idx
    [Header("Prefabs Pack Idx")]
    public int m_basePrefabPackIdx = 0;

    public int m_materialsContainerIdx = 1;

    /****  Public Methods ****/
    public ResourcePackContainer GetPrefabPackContainer()
    {
        return m_resourcesPackContainers[m_basePrefabsPackContainerIdx];
    }

    internal ResourcePackContainer GetMaterialsContainer()
    {
        return m_resourcesPackContainers[m_materialsContainerIdx];
    }

    public void LoadAllPrefabs()
    {
        m_resourcesPackContainers[m_basePrefabsPackContainerIdx].LoadAllResources();
    }

    //Main Helpers
    //--------------------------------------------------------------

    public GameObject GetObstaclePrefab(int obstaclePrefabIdx)
    {
        // Looks up by index within the base prefab pack, so obstaclePrefabIdx ranges from 0 to
        // GetObstaclesPrefabsCnt() - 1.
        return m_resourcesPackContainers[m_basePrefabsPackContainerIdx].m_resourcesPack[m_basePrefabPackIdx].m_resourcePack.GetResourceByIdx<GameObject>(obstaclePrefabIdx);
    }

    public GameObject GetObstaclePrefab(int obstaclePrefabIdx, out int startPoolSize, out int maxPoolSize)
    {
        // The cast yields null if the pack is not a GameobjectResourcePack, and the next line then
        // throws.
        GameobjectResourcePack objectPack = m_resourcesPackContainers[m_basePrefabsPackContainerIdx].m_resourcesPack[m_basePrefabPackIdx].m_resourcePack as GameobjectResourcePack;
        return objectPack.GetResourceByIdx(obstaclePrefabIdx,out startPoolSize,out maxPoolSize);
    }

    public int GetObstaclesPrefabsCnt()
    {
        return m_resourcesPackContainers[m_basePrefabsPackContainerIdx].m_resourcesPack[m_basePrefabPackIdx].m_resourcePack.GetResourcesCnt();
    }

    /// <summary>
    /// Returns the obstacles configuration number.
    /// </summary>
    /// <returns></returns>
    public int GetObstaclesCnt()
    {
        // Only the first registered factory is used for obstacles; the two wrappers below cast it
        // to REObstacleFactory and would throw if another factory type sat at index 0.
        return m_factoriesInfo[0].factory.GetConfigsCnt();
    }

    /// <summary>
    /// Used by gameplay code to set the obstacles materials.
    /// </summary>
    /// <param name="obstacle"></param>
    /// <param name="obstacleID"></param>
    /// <param name="landcapeId"></param>
    public void ChangeObstacleConfig(REObstacle obstacle, int obstacleID, int landcapeId)
    {
        (m_factoriesInfo[0].factory as REObstacleFactory).ChangeConfig(obstacle, obstacleID, landcapeId);
    }

    /// <summary>
    /// Used for optimization, this method enables to load in background all material used for a specific obstacle.
    /// </summary>
    /// <param name="obstacleID"></param>
    /// <param name="landcapeId"></param>
    public void PreloadConfigResources(int obstacleID, int landcapeId)
    {
        (m_factoriesInfo[0].factory as REObstacleFactory).PreloadConfig(obstacleID, landcapeId);
    }
}
