using UnityEngine;

using UnityCustom.ResourcesManagement.Factories;
using UnityCustom.ResourcesManagement;

/// <summary>
/// Factory class for paths' parts
/// </summary>
public class RECollectiblePathPartFactory : IResourceFactory
{
	/// <summary>
	/// Path parts are never built through the generic factory path, only reconfigured.
	/// </summary>
	public override UnityEngine.Object LoadPrefabInstance(int configIdx = 0)
	{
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
		// Resolves the part's concrete types. The resources manager must be an ARResourcesManager,
		// or the call below receives null.
		ChangeConfig(prefabInstance as RECollectiblePathAdditionalPart, 
			m_configs[configIdx] as RECollectiblePathPartFactoryConfig,
			REResourcesManager.Instance as ARResourcesManager);
	}

	/// <summary>
	/// Changes the config.
	/// </summary>
	/// <param name="pathPart">Path part.</param>
	/// <param name="currentConfig">Current config.</param>
	/// <param name="resourcesManager">Resources manager.</param>
	private void ChangeConfig(RECollectiblePathAdditionalPart pathPart, RECollectiblePathPartFactoryConfig currentConfig,
		ARResourcesManager resourcesManager)
	{
		MeshFilter[] meshFilters = pathPart.m_meshFilters;
		int meshConfigCnt = currentConfig.MeshConfigsCnt;
		// Mesh config i drives meshFilters[i], so the part needs at least MeshConfigsCnt mesh
		// filters.
		for(int i = meshConfigCnt - 1; i > -1; i--)
		{
			MeshConfig currentPartMeshConfig = currentConfig.GetMeshConfig(i);
			
			if(currentPartMeshConfig.m_changeMesh)
			{
				meshFilters[i].sharedMesh = 
					resourcesManager.GetCollectiblePathPartMesh(currentConfig.m_id, currentPartMeshConfig.m_meshID);
			}

			Transform meshTransform = meshFilters[i].transform;
			if(currentPartMeshConfig.m_changePositionRotation)
			{
				meshTransform.localEulerAngles = currentPartMeshConfig.m_newEulerAngles;
				meshTransform.localPosition = currentPartMeshConfig.m_newPosition;
			}

			if(currentPartMeshConfig.m_changeScale)
			{
				meshTransform.localScale = currentPartMeshConfig.m_newScale;
			}
		}

		pathPart.m_fxID = currentConfig.m_fxID;
	}
}
