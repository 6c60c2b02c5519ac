/*
 * Turns block ids into configured ground blocks taken from a pool. OnEnable maps each block id to
 * its config index. The load methods fetch the base prefab, the meshes, the id-based materials and
 * each additional part's resources, either spread over frames as a coroutine or in one call.
 * GetGroundBlockConfigured then applies the config to a pooled block. ChangeConfig sets meshes and
 * materials per renderer, obtains configured additional parts through the factory center,
 * positions them and registers them with the block.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;

public class REGroundBlockFactory : IResourceFactory
{
	#region Private fields
	/// <summary>
	/// The ground block identifier to config index.
	/// </summary>
	Dictionary<int, int> m_groundBlockIdToConfigIdx;
	#endregion

	#region UnityMethods
	/// <summary>
	/// Ons the destroy.
	/// </summary>
	void OnDestroy()
	{
        // Once the map is dropped, only OnEnable rebuilds it; unlike the part factory, there is no
        // build on first use.
        OnDestroyCommon();

		if(m_groundBlockIdToConfigIdx != null)
		{
			m_groundBlockIdToConfigIdx.Clear();
			m_groundBlockIdToConfigIdx = null;
		}
	}

	/// <summary>
	/// Ons the enable.
	/// </summary>
	void OnEnable()
	{
		int blocksCnt = m_configs.Length;
		m_groundBlockIdToConfigIdx = new Dictionary<int, int>(blocksCnt);

		// The walk runs from last to first, so with duplicate ids the lowest index wins: ids [5,
		// 7, 5] map 5→0 and 7→1. A config of another type fails at the m_id read.
		for(int i = blocksCnt - 1; i > -1; i--)
		{
			int currentBlockID = (m_configs[i] as REGroundBlockFactoryConfig).m_id;
			m_groundBlockIdToConfigIdx[currentBlockID] = i;
		}
	}
    #endregion

	#region IResourceFactory implementation
	/// <summary>
	/// Ground blocks are never built through the generic factory path, only reconfigured.
	/// </summary>
	public override UnityEngine.Object LoadPrefabInstance(int configIdx = 0)
	{
		// Both generic loaders throw; blocks come only from GetGroundBlockConfigured or
		// ChangeConfig.
		throw new System.NotSupportedException();
	}

	public override void LoadPrefabInstanceAsync(int configIdx = 0)
	{
		throw new System.NotSupportedException();
	}

	/// <summary>
	/// Changes the config.
	/// </summary>
	/// <param name="prefabInstance">Prefab instance.</param>
	/// <param name="configIdx">Config index.</param>
	public override void ChangeConfig(UnityEngine.Object prefabInstance, int configIdx)
	{
		ChangeConfig(prefabInstance as REGroundBlock, m_configs[configIdx] as REGroundBlockFactoryConfig);
	}

	/// <summary>
	/// Changes the config.
	/// </summary>
	/// <param name="groundBlock">Ground block.</param>
	/// <param name="config">Config.</param>
	public void ChangeConfig(REGroundBlock groundBlock, REGroundBlockFactoryConfig config)
	{
		REResourcesManager resourcesManager = REResourcesManager.Instance;
		REGroundBlockFactoryCenter factoryCenter = resourcesManager.m_groundBlockFactoryCenter;
		RELevelMaterialsManager materialsManager = RELevelMaterialsManager.Instance;
		ResourcePackContainer materialsContainer = factoryCenter.GetMaterialsContainer();
		ResourcePackContainer meshesContainer = factoryCenter.GetMeshesContainer();

		// Mesh configs run from last to first, and i also indexes m_renderers and
		// m_materialsPerLandscape.
		int meshConfigCount = config.MeshConfigsCnt - 1;
		for (int i = meshConfigCount; i > -1; i--)
		{
			MeshConfig currentMeshConfig = config.GetMeshConfig(i);

			// m_enableMesh only switches a renderer on; false leaves whatever state the pooled
			// block already had.
			if(currentMeshConfig.m_enableMesh)
			{
				groundBlock.m_renderers[i].enabled = true;
			}

			if(currentMeshConfig.m_changeMesh)
			{
				groundBlock.SetMesh(i, meshesContainer.GetResource<Mesh>(currentMeshConfig.m_meshID));
			}
			
			// Texture depending on landscape
			if(currentMeshConfig.m_changeMaterials)
			{
				// The slot count is the larger of the id and family array lengths, with a null
				// array counting as zero. Ids of length 1 and families of length 2 give 2 and take
				// the two-slot path; a count of 0 takes that path too.
				int materialsCnt = 0;

				if(currentMeshConfig.m_materialIDs != null)
				{
					materialsCnt = currentMeshConfig.m_materialIDs.Length;
				}

				if(config.m_materialsPerLandscape[i].m_materialsLandscapeFamily != null)
				{
					materialsCnt = Mathf.Max(materialsCnt, config.m_materialsPerLandscape[i].m_materialsLandscapeFamily.Length);
				}

				if(materialsCnt != 1)
				{
					if(IResourceFactory.s_dualMaterialsArray == null)
					{
						IResourceFactory.s_dualMaterialsArray = new Material[2];
					}

					for(int j = 0; j < 2; j++)
					{
						// Family materials here come from GetGroundBlockMaterial, not the part
						// material lookup used by the part factory.
						if(config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j] > -1)
						{
							IResourceFactory.s_dualMaterialsArray[j] =
								materialsManager.GetGroundBlockMaterial(config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j]);
						}
						else
						{
							IResourceFactory.s_dualMaterialsArray[j] = materialsContainer.GetResource<Material>(currentMeshConfig.m_materialIDs[j]);
						}
					}

					groundBlock.m_renderers[i].sharedMaterials = IResourceFactory.s_dualMaterialsArray;
				}
				else
				{
					if(IResourceFactory.s_monoMaterialArray == null)
					{
						IResourceFactory.s_monoMaterialArray = new Material[1];
					}

					Material material = null;
					if(config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[0] > -1)
					{
						material = materialsManager.GetGroundBlockMaterial(config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[0]);
					}
					else
					{
						material = materialsContainer.GetResource<Material>(currentMeshConfig.m_materialIDs[0]);
					}

					IResourceFactory.s_monoMaterialArray[0] = material;
					groundBlock.m_renderers[i].sharedMaterials = IResourceFactory.s_monoMaterialArray;

					// A missing single material hides the renderer and a found one shows it,
					// overriding m_enableMesh for this renderer; the enabled checks avoid
					// redundant writes.
					if(material == null)
					{
						if(groundBlock.m_renderers[i].enabled)
						{
							groundBlock.m_renderers[i].enabled = false;
						}
					}
					else
					{
						if(!groundBlock.m_renderers[i].enabled)
						{
							groundBlock.m_renderers[i].enabled = true;
						}
					}
				}
			}
		}

		// Without a parts array, the block is finished once its renderers are set.
		if(config.m_additionalPartsInfo == null)
		{
			return;
		}

		// Createa additional ground block parts if needed
		int partsCnt = config.m_additionalPartsInfo.Length;
		for(int i = partsCnt - 1; i > -1; i--)
		{
			REGroundBlockFactoryConfig.AdditionalGroundBlockPartInfo partInfo = config.m_additionalPartsInfo[i];
			// The center routes to the part factory, which takes a part from its pool and applies
			// that part's config.
			REAdditionalGroundBlockPart partInstance = factoryCenter.GetGroundBlockPartConfigured(partInfo.m_additionalPartId);
			if(partInstance == null)
			{
				// A part that cannot be fetched is skipped; the others are still added.
				continue;
			}

			Transform partTransform = partInstance.transform;
			if(partInfo.m_attachToBlock)
			{
				// m_renderersParentToAttachIdx indexes the block's m_renderersParent. When
				// m_attachToBlock is false, the part keeps its current parent and the local
				// position and rotation below are relative to that parent.
				partTransform.parent = groundBlock.m_renderersParent[partInfo.m_renderersParentToAttachIdx];
			}

			partTransform.localPosition = partInfo.m_position;
			partTransform.localEulerAngles = partInfo.m_rotation;

			groundBlock.AddAdditionalPart(partInstance);
		}
	}

	/// <summary>
	/// Gets the ground block configured.
	/// </summary>
	/// <returns>The ground block configured.</returns>
	/// <param name="blockId">Block identifier.</param>
	public REGroundBlock GetGroundBlockConfigured(int blockId)
	{
		// Unknown ids throw KeyNotFoundException, and the map exists only after OnEnable has run.
		int configIdx = m_groundBlockIdToConfigIdx[blockId];
		REGroundBlockFactoryConfig blockConfig = m_configs[configIdx] as REGroundBlockFactoryConfig;
		
		// A null from the pool is returned without being configured.
		REGroundBlock groundBlock = RELevelBlocksPoolsManager.Instance.GetGroundBlock(blockConfig.m_basePrefabId);

		if(groundBlock != null)
		{
			ChangeConfig(groundBlock, blockConfig);
		}
		
		return groundBlock;
	}
	#endregion

    #region Public methods
    /// <summary>
    /// Preloads the ground block resources.
    /// </summary>
    /// <returns>The ground block resources.</returns>
    /// <param name="blockId">Block identifier.</param>
    public IEnumerator PreloadGroundBlockResources(int blockId, RELandscapeInfo landscapeInfo)
	{
        // Runs as a coroutine. It yields one frame after each mesh request, after each material
        // slot whether or not a load was started, and after each part. One mesh config with a
        // changed mesh and two ids, plus one part, gives 1 + 2 + 1 = 4 yields.
        int configIdx = m_groundBlockIdToConfigIdx[blockId];
        REGroundBlockFactoryConfig config = m_configs[configIdx] as REGroundBlockFactoryConfig;
        REGroundBlockFactoryCenter factoryCenter = REResourcesManager.Instance.m_groundBlockFactoryCenter;
        ResourcePackContainer materialsContainer = factoryCenter.GetMaterialsContainer();
        ResourcePackContainer meshesContainer = factoryCenter.GetMeshesContainer();
		
		// Load block prefab
		factoryCenter.PreloadGroundBlockPrefab(config.m_basePrefabId);

		// Load materials & meshes
		int meshConfigCount = config.MeshConfigsCnt - 1;
		for (int i = meshConfigCount; i > -1; i--)
		{
			MeshConfig currentMeshConfig = config.GetMeshConfig(i);
			
			if(currentMeshConfig.m_changeMesh)
			{
				meshesContainer.LoadResourceAsync<Mesh>(currentMeshConfig.m_meshID);
				yield return null;
			}

			// Slots are counted from m_materialIDs regardless of m_changeMaterials, and each slot
			// reads the family array at the same position.
			int materialsCnt = currentMeshConfig.m_materialIDs.Length;
			for (int j = materialsCnt - 1; j > -1; j--)
			{
                // Only slots whose family is -1 or lower are requested; family materials are not
                // loaded here.
                if (config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j] <= -1)
				{
					materialsContainer.LoadResourceAsync<Material>(currentMeshConfig.m_materialIDs[j]);
				}
				yield return null;
			}
		}

		// Load ground block parts resources
		int partsCnt = config.m_additionalPartsInfo == null ? 0 : config.m_additionalPartsInfo.Length;
		for(int i = partsCnt - 1; i > -1; i--)
		{
			// Part resources go through the center to the part factory's asynchronous loader,
			// which does request family materials.
			factoryCenter.PreloadGroundBlockPartResources(config.m_additionalPartsInfo[i].m_additionalPartId, landscapeInfo);
			yield return null;
		}
    }

    /// <summary>
    /// Loads the ground block resources.
    /// </summary>
    /// <param name="blockId">Block identifier.</param>
    /// <param name="landscapeInfo">Landscape info.</param>
    public void LoadGroundBlockResources(int blockId, RELandscapeInfo landscapeInfo)
    {
		// Same selection as the coroutine, done in one call with the non-async loads and no
		// yields.
		int configIdx = m_groundBlockIdToConfigIdx[blockId];
		REGroundBlockFactoryConfig config = m_configs[configIdx] as REGroundBlockFactoryConfig;
		REGroundBlockFactoryCenter factoryCenter = REResourcesManager.Instance.m_groundBlockFactoryCenter;
		ResourcePackContainer materialsContainer = factoryCenter.GetMaterialsContainer();
		ResourcePackContainer meshesContainer = factoryCenter.GetMeshesContainer();

		// Load block prefab
		factoryCenter.LoadGroundBlockPrefab(config.m_basePrefabId);

		// Load materials & meshes
		int meshConfigCount = config.MeshConfigsCnt - 1;
		for (int i = meshConfigCount; i > -1; i--)
		{
			MeshConfig currentMeshConfig = config.GetMeshConfig(i);
			
			if(currentMeshConfig.m_changeMesh)
			{
				meshesContainer.LoadResource<Mesh>(currentMeshConfig.m_meshID);
			}

			int materialsCnt = currentMeshConfig.m_materialIDs.Length;
			for (int j = materialsCnt - 1; j > -1; j--)
			{
                if (config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j] > -1)
				{
					continue;
				}
				materialsContainer.LoadResource<Material>(currentMeshConfig.m_materialIDs[j]);
			}
		}

		// Load ground block parts resources
		int partsCnt = config.m_additionalPartsInfo == null ? 0 : config.m_additionalPartsInfo.Length;
		for(int i = partsCnt - 1; i > -1; i--)
		{
			factoryCenter.LoadGroundBlockPartResources(config.m_additionalPartsInfo[i].m_additionalPartId, landscapeInfo);
		}
    }
    #endregion
}
