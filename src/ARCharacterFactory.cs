using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;
using UnityEngine;

/// <summary>
/// Builds one playable character from its base prefab; each config is a skin whose mesh config i sets the character's
/// renderer i (mesh, materials, placement, shown or hidden).
/// </summary>
public class ARCharacterFactory : IResourceFactory
{
	[Header("Common")]
	[SerializeField]
	private int m_basePrefabID;

	private static ARPlayableCharacterFactoryCenter FactoryCenter
	{
		get { return Singleton<REResourcesManager>.Instance.m_charactersFactoryCenter as ARPlayableCharacterFactoryCenter; }
	}

	/// <summary>
	/// Returns the ARPlayableCharacter component of a new instance dressed with the skin configIdx.
	/// </summary>
	public override Object LoadPrefabInstance(int configIdx = 0)
	{
		GameObject instance = Object.Instantiate(FactoryCenter.GetBasePrefab(m_basePrefabID)) as GameObject;
		ARPlayableCharacter character = instance.GetComponent<ARPlayableCharacter>();
		ChangeConfig(character, configIdx);
		return character;
	}

	public override void LoadPrefabInstanceAsync(int configIdx = 0)
	{
		ARPlayableCharacterFactoryCenter factoryCenter = FactoryCenter;
		factoryCenter.LoadPrefabAsync(m_basePrefabID);
		PreloadConfigResources(configIdx, factoryCenter);
	}

	/// <summary>
	/// A skin ID past the last config uses the last one.
	/// </summary>
	public override void ChangeConfig(Object prefabInstance, int configIdx)
	{
		ARPlayableCharacterFactoryCenter factoryCenter = FactoryCenter;
		RECharacterRenderers renderers = (prefabInstance as ARPlayableCharacter).CharacterRenderers;
		BaseFactoryConfig config = GetFactoryConfigByIdx(configIdx) as BaseFactoryConfig;

		for (int i = config.MeshConfigsCnt - 1; i > -1; --i)
		{
			MeshConfig meshConfig = config.GetMeshConfig(i);
			Renderer renderer = renderers.GetRenderer(i);

			if (meshConfig.m_changeMesh)
			{
				Mesh mesh = factoryCenter.GetMesh(meshConfig.m_meshID);
				SkinnedMeshRenderer skinnedRenderer = renderer as SkinnedMeshRenderer;
				if (skinnedRenderer != null)
				{
					skinnedRenderer.sharedMesh = mesh;
				}
				else
				{
					renderer.GetComponent<MeshFilter>().sharedMesh = mesh;
				}
			}

			if (meshConfig.m_changePositionRotation)
			{
				renderer.transform.localPosition = meshConfig.m_newPosition;
				renderer.transform.localEulerAngles = meshConfig.m_newEulerAngles;
			}

			if (meshConfig.m_changeScale)
			{
				renderer.transform.localScale = meshConfig.m_newScale;
			}

			SetMaterials(renderer, meshConfig, factoryCenter.m_resourcesPackContainers[(int)ARPlayableCharacterFactoryCenter.ResourcePacksIDs.MATERIALS]);
			renderers.SetShownBySkin(i, meshConfig.m_enableMesh);
		}
	}

	/// <summary>
	/// Queues the loading of the meshes and materials of the skin skinID.
	/// </summary>
	public void PreloadConfigResources(int skinID, ARPlayableCharacterFactoryCenter factoryCenter)
	{
		BaseFactoryConfig config = GetFactoryConfigByIdx(skinID) as BaseFactoryConfig;

		for (int i = config.MeshConfigsCnt - 1; i > -1; --i)
		{
			MeshConfig meshConfig = config.GetMeshConfig(i);
			if (meshConfig.m_changeMesh)
			{
				factoryCenter.LoadMeshAsync(meshConfig.m_meshID);
			}

			if (meshConfig.m_changeMaterials)
			{
				for (int j = meshConfig.m_materialIDs.Length - 1; j > -1; --j)
				{
					factoryCenter.LoadMaterialAsync(meshConfig.m_materialIDs[j]);
				}
			}
		}
	}

	/// <summary>
	/// A demo character only takes the skin's materials.
	/// </summary>
	public void SetConfigDemo(ARDemoCharacter character, IFactoryConfig config, ResourcePackContainer materials)
	{
		BaseFactoryConfig baseConfig = config as BaseFactoryConfig;
		for (int i = baseConfig.MeshConfigsCnt - 1; i > -1; --i)
		{
			SetMaterials(character.CharacterRenderers.GetRenderer(i), baseConfig.GetMeshConfig(i), materials);
		}
	}

	private static void SetMaterials(Renderer renderer, MeshConfig meshConfig, ResourcePackContainer materials)
	{
		if (!meshConfig.m_changeMaterials)
		{
			return;
		}

		Material[] rendererMaterials = new Material[meshConfig.m_materialIDs.Length];
		for (int i = rendererMaterials.Length - 1; i > -1; --i)
		{
			rendererMaterials[i] = materials.GetResource<Material>(meshConfig.m_materialIDs[i]);
		}
		renderer.sharedMaterials = rendererMaterials;
	}
}
