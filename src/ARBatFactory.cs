/*
 * Supplies the wind bat prefab and gives a bat the material named by a config. Every method
 * reaches the same factory center through the resources manager singleton, cast to
 * ARResourcesManager. That center holds both the prefab container and the material container.
 * LoadPrefabInstanceAsync requests the material and the prefab that LoadPrefabInstance and
 * ChangeConfig later fetch by the same IDs. GetBatPrefab instead returns the prefab together with
 * its pool sizes, for pooled use.
 */
using UnityEngine;
using UnityCustom;
using UnityCustom.ResourcesManagement;
using UnityCustom.ResourcesManagement.Factories;

public class ARBatFactory : IResourceFactory
{
    [SerializeField]
    private int m_batPrefabId = 0;

    public ARBatFactory()
    {
    }

    public GameObject GetBatPrefab(out int startPoolSize, out int maxPoolSize, int configIdx = 0)
    {
        ARSpecificGameplaysFactoryCenter loadCenter = ((ARResourcesManager)REResourcesManager.Instance).m_specificGameplaysFactoryCenter;
        ResourcePackContainer prefabsContainer = loadCenter.GetPrefabsPackContainer();
        return prefabsContainer.GetPoolableResource(m_batPrefabId, out startPoolSize, out maxPoolSize);
    }

    public override Object LoadPrefabInstance(int configIdx = 0)
    {
        ARSpecificGameplaysFactoryCenter loadCenter = ((ARResourcesManager)REResourcesManager.Instance).m_specificGameplaysFactoryCenter;
        GameObject prefab = loadCenter.GetPrefabsPackContainer().GetResource<GameObject>(m_batPrefabId);
        // The fetched prefab itself is given the chosen config and then returned; no new instance
        // is made here.
        ChangeConfig(prefab.GetComponent<ARWindBat>(), configIdx);
        return prefab;
    }

    public override void LoadPrefabInstanceAsync(int configIdx = 0)
    {
        BaseFactoryConfig config = m_configs[configIdx] as BaseFactoryConfig;
        ARSpecificGameplaysFactoryCenter loadCenter = ((ARResourcesManager)REResourcesManager.Instance).m_specificGameplaysFactoryCenter;

        // materials
        int materialId = config.GetMeshConfig(0).m_materialIDs[0];
        // Only the first material ID of mesh config 0 is requested, which is the one ChangeConfig
        // applies.
        loadCenter.GetMaterialPackContainer().LoadResourceAsync<Material>(materialId);

        // prefabs
        loadCenter.GetPrefabsPackContainer().LoadResourceAsync<GameObject>(m_batPrefabId);
    }

    public override void ChangeConfig(Object prefabInstance, int configIdx)
    {
        ARWindBat bat = prefabInstance as ARWindBat;
        BaseFactoryConfig config = m_configs[configIdx] as BaseFactoryConfig;

        // change material
        int materialId = config.GetMeshConfig(0).m_materialIDs[0];

        ARSpecificGameplaysFactoryCenter loadCenter = ((ARResourcesManager)REResourcesManager.Instance).m_specificGameplaysFactoryCenter;
        Material mat = loadCenter.GetMaterialPackContainer().GetResource<Material>(materialId);

        // Every renderer gets the material of mesh config 0; with three mesh configs, renderers 2,
        // 1 and 0 all receive that one material.
        for (int rendIdx = config.MeshConfigsCnt - 1; rendIdx > -1; --rendIdx)
            bat.SetRendererMaterial(rendIdx, mat);
    }
}
