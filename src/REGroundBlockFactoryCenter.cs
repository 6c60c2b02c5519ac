using System.Collections;

using UnityEngine;

using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;

/// <summary>
/// Responsible for ground block creation (using ground block prefabs and config)
/// </summary>
public class REGroundBlockFactoryCenter : FactoryCenter
{
    #region Public/protected fields
    /// <summary>
    /// The index of the pack container used for ground block prefabs
    /// </summary>
	[Header("Pack Container Idx")]
    public int m_basePrefabsPackContainerIdx;

    /// <summary>
    /// The base prefabs pack idx.
    /// </summary>
    [Header("Prefabs Pack Idx")]
    public int m_basePrefabPackIdx;
	#endregion

	#region Public/protected fields
	/// <summary>
	/// The ground blocks factory identifier.
	/// </summary>
	[Header("Factories Ids")]
	public int m_groundBlocksFactoryId;	

	/// <summary>
	/// The additional part prefabs container idx.
	/// </summary>
	public int m_additionalPartPrefabsContainerIdx = 1;

	/// <summary>
	/// The materials container idx.
	/// </summary>
	public int m_materialsContainerIdx = 2;

	/// <summary>
	/// The mesh container idx.
	/// </summary>
	public int m_meshContainerIdx = 3;
	#endregion

	#region Public/protected fields
	/// <summary>
	/// The first ground block mesh pack idx.
	/// </summary>
	[Header("Mesh Packs")]
	public int m_firstGroundBlockMeshPackIdx = 1;

	/// <summary>
	/// The block part factory identifier.
	/// </summary>
	public int m_blockPartFactoryId = 1;

	#endregion

    #region Public methods
    /// <summary>
    /// Only load the prefab
	/// </summary>
	/// <param name="blockId">Block identifier.</param>
	public void PreloadGroundBlockPrefab(int blockId)
	{
		// Only queues the prefab load and does not wait for it.
		m_resourcesPackContainers[m_basePrefabsPackContainerIdx].LoadResourceAsync<GameObject>(blockId);
	}

	/// <summary>
	/// Preloads the ground block resources.
	/// </summary>
	/// <returns>The ground block resources.</returns>
	/// <param name="blockId">Block identifier.</param>
	/// <param name="landscapeInfo">Landscape info.</param>
	public IEnumerator PreloadGroundBlockResources(int blockId, RELandscapeInfo landscapeInfo)
	{
		int factoryIdx = m_factoryIdToIdx[m_groundBlocksFactoryId];
		// Returns the coroutine without starting it, so the caller must run it.
		return (m_factoriesInfo[factoryIdx].factory as REGroundBlockFactory).PreloadGroundBlockResources(blockId, landscapeInfo);
    }

	/// <summary>
	/// Loads the ground block resources.
	/// </summary>
	/// <param name="blockId">Block identifier.</param>
	/// <param name="landscapeInfo">Landscape info.</param>
	public void LoadGroundBlockResources(int blockId, RELandscapeInfo landscapeInfo)
	{
		int factoryIdx = m_factoryIdToIdx[m_groundBlocksFactoryId];
		(m_factoriesInfo[factoryIdx].factory as REGroundBlockFactory).LoadGroundBlockResources(blockId, landscapeInfo);
    }

	/// <summary>
	/// Loads the ground block prefab.
	/// </summary>
	/// <param name="blockId">Block identifier.</param>
	public void LoadGroundBlockPrefab(int blockId)
	{
		m_resourcesPackContainers[m_basePrefabsPackContainerIdx].LoadResource(blockId);
	}

	/// <summary>
	/// Gets the number of ground blocks factory can create.
	/// </summary>
	/// <returns>The ground blocks count.</returns>
	public int GetGroundBlocksCnt()
	{
		return m_resourcesPackContainers[m_basePrefabsPackContainerIdx].GetResourcesCnt();
	}

	/// <summary>
	/// Gets the ground block prefab instance
	/// </summary>
	/// <returns>The ground block.</returns>
	/// <param name="blockId">Block identifier.</param>
	public GameObject GetGroundBlockPrefab(int blockId)
	{
		return m_resourcesPackContainers[m_basePrefabsPackContainerIdx].GetResource<GameObject>(blockId);
	}

	/// <summary>
	/// Gets the ground block prefab instance
	/// </summary>
	/// <returns>The ground block.</returns>
	/// <param name="blockId">Block identifier.</param>
	/// <param name="startPoolSize">Start pool size.</param>
	/// <param name="maxPoolSize">Max pool size.</param>
	/// <param name="landscapeInfo">Landscape info.</param>
	public GameObject GetGroundBlockPrefab(int blockId, out int startPoolSize, out int maxPoolSize, RELandscapeInfo landscapeInfo)
	{
		// landscapeInfo is not used here.
		return m_resourcesPackContainers[m_basePrefabsPackContainerIdx].GetPoolableResource(blockId, out startPoolSize, out maxPoolSize);
	}
	
	/// <summary>
	/// Gets the ground block configured.
	/// </summary>
	/// <returns>The ground block configured.</returns>
	/// <param name="blockId">Block identifier.</param>
	public REGroundBlock GetGroundBlockConfigured(int blockId)
	{
		int factoryIdx = m_factoryIdToIdx[m_groundBlocksFactoryId];
		return (m_factoriesInfo[factoryIdx].factory as REGroundBlockFactory).GetGroundBlockConfigured(blockId);
	}

	/// <summary>
	/// Gets the ground block part prefab instance
	/// </summary>
	/// <returns>The ground block.</returns>
	/// <param name="partId">Part identifier.</param>
	/// <param name="startPoolSize">Start pool size.</param>
	/// <param name="maxPoolSize">Max pool size.</param>
	public GameObject GetGroundBlockPartPrefab(int partId, out int startPoolSize, out int maxPoolSize)
	{
		return m_resourcesPackContainers[m_additionalPartPrefabsContainerIdx]
			.GetPoolableResource(partId, out startPoolSize, out maxPoolSize);
	}

	/// <summary>
	/// Gets the number of ground blocks parts factory can create.
	/// </summary>
	/// <returns>The ground blocks parts count.</returns>
	public int GetGroundBlocksPartsCnt()
	{
		return m_resourcesPackContainers[m_additionalPartPrefabsContainerIdx].GetResourcesCnt();
	}

	/// <summary>
	/// Gets the ground block part configured.
	/// </summary>
	/// <returns>The ground block part configured.</returns>
	/// <param name="partId">Part identifier.</param>
	public REAdditionalGroundBlockPart GetGroundBlockPartConfigured(int partId)
	{
		int factoryIdx = m_factoryIdToIdx[m_blockPartFactoryId];
		return (m_factoriesInfo[factoryIdx].factory as REGroundBlockAdditionalPartFactory).GetGroundBlockPartConfigured(partId);
	}

    /// <summary>
    /// Preloads the ground block part resources.
    /// </summary>
    /// <param name="partID">Part ID.</param>
    /// <param name="landscapeInfo">Landscape info.</param>
    public void PreloadGroundBlockPartResources(int partID, RELandscapeInfo landscapeInfo)
    {
        int factoryIdx = m_factoryIdToIdx[m_blockPartFactoryId];
        (m_factoriesInfo[factoryIdx].factory as REGroundBlockAdditionalPartFactory).LoadGroundBlockAdditionalPartResourcesAsync(partID, landscapeInfo);
    }

	/// <summary>
	/// Loads the ground block part resources.
	/// </summary>
	/// <param name="partID">Part ID.</param>
	/// <param name="landscapeInfo">Landscape info.</param>
	public void LoadGroundBlockPartResources(int partID, RELandscapeInfo landscapeInfo)
	{
		int factoryIdx = m_factoryIdToIdx[m_blockPartFactoryId];
		(m_factoriesInfo[factoryIdx].factory as REGroundBlockAdditionalPartFactory).LoadGroundBlockAdditionalPartResources(partID, landscapeInfo);
	}

	/// <summary>
	/// Gets the materials container.
	/// </summary>
	/// <returns>The materials container.</returns>
	public ResourcePackContainer GetMaterialsContainer()
	{
		return m_resourcesPackContainers[m_materialsContainerIdx];
	}

	/// <summary>
	/// Gets the meshes container.
	/// </summary>
	/// <returns>The meshes container.</returns>
	public ResourcePackContainer GetMeshesContainer()
	{
		return m_resourcesPackContainers[m_meshContainerIdx];
	}
	#endregion
}
