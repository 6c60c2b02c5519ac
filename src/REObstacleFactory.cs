using System;
using UnityCustom.ResourcesManagement.Factories;
using UnityEngine;

/// <summary>
/// Obstacles are never built through the generic factory path; this factory only swaps materials on
/// existing obstacles and preloads them, so the inherited entry points all throw.
/// </summary>
public class REObstacleFactory : IResourceFactory
{
    /****  Constructor ****/
    public REObstacleFactory() { }

    /****  Public Methods ****/
    public override UnityEngine.Object LoadPrefabInstance(int configIdx = 0)
    {
        throw new NotSupportedException();
    }

    public override void LoadPrefabInstanceAsync(int configIdx = 0)
    {
        throw new NotSupportedException();
    }

    public override void ChangeConfig(UnityEngine.Object prefabInstance, int configIdx)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Used by gameplay code to change the obstacle materials. 
    /// </summary>
    /// <param name="obstacle"></param>
    /// <param name="obstacleId"></param>
    /// <param name="landscapeId"></param>
    public void ChangeConfig(REObstacle obstacle, int obstacleId, int landscapeId)
    {
        REResourcesManager resourceManager = Singleton<REResourcesManager>.Instance;
        // The cast assumes every config registered on this factory is an REObstacleFactoryConfig;
        // an out-of-range obstacleId throws here.
        REObstacleFactoryConfig config = (REObstacleFactoryConfig)m_configs[obstacleId];

        //Get the materials pack and level materials manager
        REObstacleFactoryCenter obstFacCenter = resourceManager.m_obstacleFactoryCenter;
        ARLevelMaterialsManager arLevelMat = Singleton<RELevelMaterialsManager>.Instance as ARLevelMaterialsManager;
        UnityCustom.ResourcePackContainer matPackContainer = obstFacCenter.GetMaterialsContainer();

        //Set the adequate landscape material ID using the obstacle type config. 
        arLevelMat.SetObstacleMaterials(obstacle, landscapeId);

        //Set materials on obstacle block
        for (int iMesh = config.MeshConfigsCnt - 1; iMesh > -1; --iMesh)
        {
            MeshConfig meshConfig = config.GetMeshConfig(iMesh);

            //Only if the material is set to be changed, since some obstacles can have digit materials changed.
            if (meshConfig.m_changeMaterials)
            {
                int materialsCnt = 0;
                if (meshConfig.m_materialIDs != null)
                {
                    materialsCnt = meshConfig.m_materialIDs.Length;
                }

                // Any count other than exactly one, including zero or a null array, takes the
                // two-material path, which always reads indices 0 and 1, so such a mesh config
                // must hold at least two IDs.
                if (materialsCnt != 1)
                {
                    // The two static arrays are created once and shared across all calls, so
                    // SetMaterials receives the same array each time and its contents change on
                    // the next call.
                    if (s_dualMaterialsArray == null)
                    {
                        s_dualMaterialsArray = new Material[2];
                    }
                    for (int iMaterial = 0; iMaterial < 2; ++iMaterial)
                    {
                        s_dualMaterialsArray[iMaterial] = matPackContainer.GetResource<Material>(meshConfig.m_materialIDs[iMaterial]);
                    }

                    obstacle.SetMaterials(iMesh, s_dualMaterialsArray);
                }
                else
                {
                    if (s_monoMaterialArray == null)
                    {
                        s_monoMaterialArray = new Material[1];
                    }
                    s_monoMaterialArray[0] = matPackContainer.GetResource<Material>(meshConfig.m_materialIDs[0]);

                    obstacle.SetMaterials(iMesh, s_monoMaterialArray);
                }

            }
        }
    }

    /// <summary>
    /// Used to pre load in background all material assets required for this level.
    /// </summary>
    /// <param name="obstacleId"></param>
    /// <param name="landscapeId"></param>
    public void PreloadConfig(int obstacleId, int landscapeId)
    {
        REResourcesManager resourceManager = Singleton<REResourcesManager>.Instance;
        REObstacleFactoryConfig config = (REObstacleFactoryConfig)m_configs[obstacleId];

        //Get the materials pack and level materials manager
        REObstacleFactoryCenter obstFacCenter = resourceManager.m_obstacleFactoryCenter;
        ARLevelMaterialsManager arLevelMat = Singleton<RELevelMaterialsManager>.Instance as ARLevelMaterialsManager;
        UnityCustom.ResourcePackContainer matPackContainer = obstFacCenter.GetMaterialsContainer();

        //Load the obstacle materials asynchronously
        arLevelMat.TryLoadObstaclesMaterialsAsync(obstacleId, landscapeId);

        //Loads the materials
        for (int iMesh = config.MeshConfigsCnt - 1; iMesh > -1; --iMesh)
        {
            MeshConfig meshConfig = config.GetMeshConfig(iMesh);

            //Only if the material is set to be changed, since some obstacles can have digit materials changed.
            if (meshConfig.m_changeMaterials)
            {
                int materialsCnt = 0;
                if (meshConfig.m_materialIDs != null)
                {
                    materialsCnt = meshConfig.m_materialIDs.Length;
                }

                // Mirrors the count rule in ChangeConfig so that the same material IDs are
                // requested here that ChangeConfig later reads.
                if (materialsCnt != 1)
                {
                    for (int iMaterial = 0; iMaterial < 2; ++iMaterial)
                    {
                        matPackContainer.LoadResourceAsync<Material>(meshConfig.m_materialIDs[iMaterial]);
                    }
                }
                else
                {
                    matPackContainer.LoadResourceAsync<Material>(meshConfig.m_materialIDs[0]);
                }
            }
        }
    }

    /// <summary>
    /// Returns the prefab ID that was set to this obstacle type (obstacleID).
    /// </summary>
    /// <param name="obstacleId"></param>
    /// <returns></returns>
    public int GetPrefabId(int obstacleId)
    {
        REObstacleFactoryConfig obstConfig = (REObstacleFactoryConfig)m_configs[obstacleId];
        return obstConfig.m_basePrefabId;
    }
}
