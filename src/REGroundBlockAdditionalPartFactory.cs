/*
 * Configures pooled additional ground block parts from per-part configs and loads the meshes and
 * materials those configs name. A part id becomes a config index through a dictionary that Init
 * builds on first use by any id-based method and that OnDestroy drops. The load methods request
 * the same resources that ChangeConfig later fetches with GetResource, so they run before a part
 * is configured. Each material slot comes from the level materials manager when its landscape
 * family index is non-negative, and otherwise from the factory center's material container by id.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;

public class REGroundBlockAdditionalPartFactory : IResourceFactory 
{
	#region Private fields
	/// <summary>
	/// The part identifier to config index.
	/// </summary>
	Dictionary<int, int> m_partIdToConfigIdx;
	#endregion

    #region UnityMethods
    /// <summary>
    /// Destroys this instance.
    /// </summary>
    void OnDestroy()
	{
        OnDestroyCommon();

        if(m_partIdToConfigIdx != null)
		{
			m_partIdToConfigIdx.Clear();
			m_partIdToConfigIdx = null;
		}
	}
    #endregion

	#region Private methods
	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init()
	{
		// Create parts ID to config index dictionary for quick access.
		int partCnt = m_configs.Length;
		// Every config must be of the part config type, or the cast below yields null and reading
		// m_id throws. Duplicate ids overwrite: ids [5, 7, 5] leave the map as 5→2 and 7→1, so the
		// last config with an id wins.
		m_partIdToConfigIdx = new Dictionary<int, int>(partCnt);
		
		for (int i = 0; i < partCnt; i++)
		{
			int currentPartId = (m_configs[i] as REGroundBlockAdditionalPartConfig).m_id;
			m_partIdToConfigIdx[currentPartId] = i;
		}
	}
	#endregion

    #region IResourceFactory implementation
	/// <summary>
	/// Additional parts are never built through the generic factory path, only reconfigured.
	/// </summary>
	public override UnityEngine.Object LoadPrefabInstance(int configIdx = 0)
	{
		// Both generic loaders throw, so parts are reachable only through
		// GetGroundBlockPartConfigured or ChangeConfig.
		throw new System.NotSupportedException();
	}

	public override void LoadPrefabInstanceAsync(int configIdx = 0)
	{
		throw new System.NotSupportedException();
	}

	/// <summary>
	/// Changes the config.
	/// </summary>
	/// <param name="prefabInstance">Ground block instance.</param>
	/// <param name="configIdx">Config index.</param>
	public override void ChangeConfig(UnityEngine.Object prefabInstance, int configIdx)
	{
		// A wrong instance type or config type becomes null here and fails on the first member
		// access in the typed overload.
		ChangeConfig(prefabInstance as REAdditionalGroundBlockPart, 
			m_configs[configIdx] as REGroundBlockAdditionalPartConfig);
	}

	/// <summary>
	/// Changes the config.
	/// </summary>
	/// <param name="part">Additional part.</param>
	/// <param name="config">Config.</param>
	public void ChangeConfig(REAdditionalGroundBlockPart part, REGroundBlockAdditionalPartConfig config)
	{
		REResourcesManager resourcesManager = REResourcesManager.Instance;
		REGroundBlockFactoryCenter factoryCenter = resourcesManager.m_groundBlockFactoryCenter;
		ResourcePackContainer materialsContainer = factoryCenter.GetMaterialsContainer();
		ResourcePackContainer meshesContainer = factoryCenter.GetMeshesContainer();
		RELevelMaterialsManager materialsManager = RELevelMaterialsManager.Instance;

		// Mesh configs are walked from last to first: with MeshConfigsCnt 3, i runs 2, 1, 0, and
		// zero configs skip the loop. Index i also addresses m_renderers and
		// m_materialsPerLandscape, so both must hold at least MeshConfigsCnt entries. On every
		// pass the renderer is switched on or off from m_enableMesh.
		int meshConfigCount = config.MeshConfigsCnt - 1;
		for (int i = meshConfigCount; i > -1; i--)
		{
			MeshConfig currentMeshConfig = config.GetMeshConfig(i);

			// Take care of the mesh
			part.m_renderers[i].enabled = currentMeshConfig.m_enableMesh;
			if(currentMeshConfig.m_changeMesh)
			{
				// GetResource returns what the containers have loaded, which is why both load
				// methods request this same mesh id.
				part.SetMesh(i, meshesContainer.GetResource<Mesh>(currentMeshConfig.m_meshID));
			}

			// New position
			if(currentMeshConfig.m_changePositionRotation)
			{
				// sets rotation and position
				Transform meshTransform = part.m_renderers[i].transform;
				// Rotation and position change together under one flag; this factory does not set
				// scale.
				meshTransform.localEulerAngles = currentMeshConfig.m_newEulerAngles;
				meshTransform.localPosition = currentMeshConfig.m_newPosition;
			}

			// Texture depending on landscape
			if(currentMeshConfig.m_changeMaterials)
			{
				int materialsCnt = currentMeshConfig.m_materialIDs.Length;

				// Any id count other than one, including zero, takes the two-slot path. That path
				// reads slots 0 and 1 of the family array and, for a negative family, of the id
				// array.
				if(materialsCnt != 1)
				{
					// Create array if needed
					if(IResourceFactory.s_dualMaterialsArray == null)
					{
						// The static array is also used by REGroundBlockFactory; it is created
						// once and refilled for each renderer.
						IResourceFactory.s_dualMaterialsArray = new Material[2];
					}

					// Get materials
					for(int j = 0; j < 2; j++)
					{
						// A family index above -1 picks the landscape material; -1 or lower falls
						// back to the id. Example: families [3, -1] with ids [10, 11] give slot 0
						// the landscape material for family 3 and slot 1 container material 11.
						if(config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j] > -1)
						{
							IResourceFactory.s_dualMaterialsArray[j] = materialsManager
								.GetGroundBlockPartMaterial(config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j]);
						}
						else
						{
							IResourceFactory.s_dualMaterialsArray[j] = materialsContainer.GetResource<Material>(currentMeshConfig.m_materialIDs[j]);
						}
					}

					// Assign materials
					part.m_renderers[i].sharedMaterials = IResourceFactory.s_dualMaterialsArray;
				}
				else
				{
					// Create array if needed
					if(IResourceFactory.s_monoMaterialArray == null)
					{
						IResourceFactory.s_monoMaterialArray = new Material[1];
					}

					// Get materials
					if(config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[0] > -1)
					{
						IResourceFactory.s_monoMaterialArray[0] = materialsManager
							.GetGroundBlockPartMaterial(config.m_materialsPerLandscape[i].m_materialsLandscapeFamily[0]);
					}
					else
					{
						IResourceFactory.s_monoMaterialArray[0] = materialsContainer.GetResource<Material>(currentMeshConfig.m_materialIDs[0]);
					}

					// Assign materials
					part.m_renderers[i].sharedMaterials = IResourceFactory.s_monoMaterialArray;
				}
			}
		}

		part.m_fxVariant = config.m_variant;

		// The fx flags are copied by index from last to first, whether or not any mesh config ran,
		// so part.m_fxInfos must be at least as long as config.m_fxInfos.
		int fxInfosCnt = config.m_fxInfos.Length;
		for(int i = fxInfosCnt - 1; i > -1; i--)
		{
			part.m_fxInfos[i].m_useFx = config.m_fxInfos[i].m_useFx;
		}
	}

	/// <summary>
	/// Loads the ground block additional part resources async.
	/// </summary>
	/// <param name="partId">Part id.</param>
	/// <param name="landscapeInfo">Landscape info.</param>
	public void LoadGroundBlockAdditionalPartResourcesAsync(int partId, RELandscapeInfo landscapeInfo)
	{
		// Create dictionary if not created
		if(m_partIdToConfigIdx == null)
		{
			// The map is built here on first use, so the first id-based call pays for Init.
			Init();
		}
		
		// The part id is looked up in the id dictionary. An
		// unknown id throws KeyNotFoundException.
		REGroundBlockAdditionalPartConfig blockConfig = m_configs[m_partIdToConfigIdx[partId]] as REGroundBlockAdditionalPartConfig;

		// Load assets
		REResourcesManager resourcesManager = REResourcesManager.Instance;
		REGroundBlockFactoryCenter factoryCenter = resourcesManager.m_groundBlockFactoryCenter;
		ResourcePackContainer materialsContainer = factoryCenter.GetMaterialsContainer();
		ResourcePackContainer meshesContainer = factoryCenter.GetMeshesContainer();
		RELevelMaterialsManager materialsManager = RELevelMaterialsManager.Instance;

		// This loop follows ChangeConfig's branches so that each mesh and material ChangeConfig
		// fetches is requested. It ignores m_enableMesh and the transforms, since those need no
		// resource.
		int meshConfigCount = blockConfig.MeshConfigsCnt - 1;
		for (int i = meshConfigCount; i > -1; i--)
		{
			MeshConfig currentMeshConfig = blockConfig.GetMeshConfig(i);

			if(currentMeshConfig.m_changeMesh)
			{
				meshesContainer.LoadResourceAsync<Mesh>(currentMeshConfig.m_meshID);
			}

			if(currentMeshConfig.m_changeMaterials)
			{
				int materialsCnt = currentMeshConfig.m_materialIDs.Length;

				if(materialsCnt != 1)
				{
					for(int j = 0; j < 2; j++)
					{
						if(blockConfig.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j] > -1)
						{
							// Family materials are loaded through the level materials manager with
							// the landscape info; the id-based container loads do not take it.
							materialsManager.LoadGroundBlockPartMaterialAsync(
                                blockConfig.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j], landscapeInfo);
						}
						else
						{
							materialsContainer.LoadResourceAsync<Material>(currentMeshConfig.m_materialIDs[j]);
						}
					}
				}
				else
				{
					if(blockConfig.m_materialsPerLandscape[i].m_materialsLandscapeFamily[0] > -1)
					{
						materialsManager.LoadGroundBlockPartMaterialAsync(
							blockConfig.m_materialsPerLandscape[i].m_materialsLandscapeFamily[0], landscapeInfo);
					}
					else
					{
						materialsContainer.LoadResourceAsync<Material>(currentMeshConfig.m_materialIDs[0]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads the ground block additional part resources.
	/// </summary>
	/// <param name="partId">Part id.</param>
	/// <param name="landscapeInfo">Landscape info.</param>
	public void LoadGroundBlockAdditionalPartResources(int partId, RELandscapeInfo landscapeInfo)
	{
		// Create dictionary if not created
		if(m_partIdToConfigIdx == null)
		{
			Init();
		}
		
		// An unknown part id throws KeyNotFoundException, as in the asynchronous variant.
		REGroundBlockAdditionalPartConfig blockConfig = m_configs[m_partIdToConfigIdx[partId]] as REGroundBlockAdditionalPartConfig;

		REResourcesManager resourcesManager = REResourcesManager.Instance;
		REGroundBlockFactoryCenter factoryCenter = resourcesManager.m_groundBlockFactoryCenter;
		ResourcePackContainer materialsContainer = factoryCenter.GetMaterialsContainer();
		ResourcePackContainer meshesContainer = factoryCenter.GetMeshesContainer();
		RELevelMaterialsManager materialsManager = RELevelMaterialsManager.Instance;
		
		int meshConfigCount = blockConfig.MeshConfigsCnt - 1;
		for (int i = meshConfigCount; i > -1; i--)
		{
			MeshConfig currentMeshConfig = blockConfig.GetMeshConfig(i);
			
			if(currentMeshConfig.m_changeMesh)
			{
				// Same selection as the asynchronous variant, using the non-async load calls.
				meshesContainer.LoadResource<Mesh>(currentMeshConfig.m_meshID);
			}
			
			if(currentMeshConfig.m_changeMaterials)
			{
				int materialsCnt = currentMeshConfig.m_materialIDs.Length;
				
				if(materialsCnt != 1)
				{
					for(int j = 0; j < 2; j++)
					{
						if(blockConfig.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j] > -1)
						{
							materialsManager.LoadGroundBlockPartMaterial(
								blockConfig.m_materialsPerLandscape[i].m_materialsLandscapeFamily[j], landscapeInfo);
						}
						else
						{
							materialsContainer.LoadResource<Material>(currentMeshConfig.m_materialIDs[j]);
						}
					}
				}
				else
				{
					if(blockConfig.m_materialsPerLandscape[i].m_materialsLandscapeFamily[0] > -1)
					{
						materialsManager.LoadGroundBlockPartMaterial(
							blockConfig.m_materialsPerLandscape[i].m_materialsLandscapeFamily[0], landscapeInfo);
					}
					else
					{
						materialsContainer.LoadResource<Material>(currentMeshConfig.m_materialIDs[0]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Gets the ground block part configured.
	/// </summary>
	/// <returns>The ground block part configured.</returns>
	/// <param name="partId">Part identifier.</param>
	public REAdditionalGroundBlockPart GetGroundBlockPartConfigured(int partId)
	{
		// Create dictionary if not created
		if(m_partIdToConfigIdx == null)
		{
			Init();
		}
		
		int configIdx = m_partIdToConfigIdx[partId];
		REGroundBlockAdditionalPartConfig blockConfig = m_configs[configIdx] as REGroundBlockAdditionalPartConfig;
		
		// The pool is keyed by the config's base prefab id, so several part ids can share one
		// pooled prefab and differ only by config.
		REAdditionalGroundBlockPart part = REPoolsManager.Instance.GetGroundBlockPart(blockConfig.m_basePrefabId);

		// A null from the pool is returned as is and unconfigured;
		// REGroundBlockFactory.ChangeConfig skips such parts.
		if(part != null)
		{
			ChangeConfig(part, blockConfig);
		}
		
		return part;
	}
	#endregion
}
