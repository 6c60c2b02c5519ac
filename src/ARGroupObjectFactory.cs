/*
 * Builds group triggerable objects by cloning a base prefab from the factory center and then
 * applying one of the factory's configs to the clone. Each public entry point finds the
 * ARGroupObjectFactoryCenter through the resources manager singleton and hands off to the private
 * ChangeConfig. That method rewrites each renderer's mesh, visibility, placement and materials,
 * then sets the object's scale, UI canvas placement, colliders, gameplay values, sounds and FX. A
 * variant index shifts material IDs so that one config can produce several looks, but IDs that are
 * multiples of 100 are never shifted. A config can also be reapplied later to an existing
 * instance.
 */
using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;
using UnityEngine;

public class ARGroupObjectFactory : IResourceFactory
{
    /// <summary>
    /// Step between the material IDs of consecutive variants; with a value of 1, variant 2 of
    /// material 305 uses 307. The center's preload and load methods use this constant so that they
    /// fetch the same IDs this factory asks for.
    /// </summary>
    public const int C_MATERIAL_OFFSET_PER_VARIANT = 1;
    /// <summary>
    /// Resource ID of the prefab cloned for every instance, looked up in the center's PREFABS
    /// container.
    /// </summary>
    [Header("Common")]
    [SerializeField]
    protected int m_basePrefabID;

    // ---------------------------------- Abstract methods implementation ----------------------------------

    public override Object LoadPrefabInstance(int configIdx = -1)
    {
        // Resolves the factory center through the global resources manager, cast to the
        // AR-specific subclasses.
        ARResourcesManager rm = Singleton<REResourcesManager>.Instance as ARResourcesManager;
        ARGroupObjectFactoryCenter groupObjectsFactoryCenter = rm.m_groupObjectsFactoryCenter as ARGroupObjectFactoryCenter;

        GameObject basePrefab = groupObjectsFactoryCenter.GetBasePrefabsPackContainer().GetResource<GameObject>(m_basePrefabID);

        // The clone must carry an ARGroupTriggerableObject, since that component is fetched and
        // configured next.
        GameObject instance = Object.Instantiate(basePrefab);//We should not destroy the base prefab...
        ARGroupTriggerableObject groupObject = instance.GetComponent<ARGroupTriggerableObject>();

        // A negative configIdx, which is the default, returns the clone as the base prefab made
        // it; any other value must be a valid index into m_configs.
        if (configIdx > -1)//Otherwise we will leave it as it is...
        {
            IFactoryConfig currentConfig = m_configs[configIdx];
            ChangeConfig(groupObject, currentConfig, groupObjectsFactoryCenter);
        }

        return groupObject;
    }

    public override void LoadPrefabInstanceAsync(int configIdx = 0)
    {
    }

    /// <summary>
    /// Works like the single-argument overload but turns variantIdx into a material ID offset; for
    /// example, variant 3 adds 3 to every material ID that can be shifted.
    /// </summary>
    public Object LoadPrefabInstance(int configIdx = -1, int variantIdx = 0)
    {
        ARResourcesManager rm = Singleton<REResourcesManager>.Instance as ARResourcesManager;
        ARGroupObjectFactoryCenter groupObjectsFactoryCenter = rm.m_groupObjectsFactoryCenter as ARGroupObjectFactoryCenter;

        GameObject basePrefab = groupObjectsFactoryCenter.GetBasePrefabsPackContainer().GetResource<GameObject>(m_basePrefabID);

        GameObject instance = Object.Instantiate(basePrefab);//We should not destroy the base prefab...
        ARGroupTriggerableObject groupObject = instance.GetComponent<ARGroupTriggerableObject>();

        if (configIdx > -1)//Otherwise we will leave it as it is...
        {
            IFactoryConfig currentConfig = m_configs[configIdx];
            ChangeConfig(groupObject, currentConfig, groupObjectsFactoryCenter, variantIdx * C_MATERIAL_OFFSET_PER_VARIANT);
        }

        return groupObject;
    }

    /// <summary>
    /// Reapplies config configIdx to an existing instance with no material offset, so the base
    /// variant's materials are used.
    /// </summary>
    public override void ChangeConfig(Object prefabInstance, int configIdx)
    {
        ARResourcesManager rm = Singleton<REResourcesManager>.Instance as ARResourcesManager;
        ARGroupObjectFactoryCenter groupObjectsFactoryCenter = rm.m_groupObjectsFactoryCenter as ARGroupObjectFactoryCenter;

        ChangeConfig(prefabInstance as ARGroupTriggerableObject, m_configs[configIdx], groupObjectsFactoryCenter);
    }

    /// <summary>
    /// Reapplies a config with an explicit material ID offset;
    /// ARGroupObjectFactoryCenter.ChangeConfig passes its variant value straight in as
    /// materialIdOffset.
    /// </summary>
    public void ChangeConfig(Object prefabInstance, int configIdx, int materialIdOffset)
    {
        ARResourcesManager rm = Singleton<REResourcesManager>.Instance as ARResourcesManager;
        ARGroupObjectFactoryCenter groupObjectsFactoryCenter = rm.m_groupObjectsFactoryCenter as ARGroupObjectFactoryCenter;

        ChangeConfig(prefabInstance as ARGroupTriggerableObject, m_configs[configIdx], groupObjectsFactoryCenter, materialIdOffset);
    }

    /// <summary>
    /// Walks the renderers from last to first and reads the mesh config and both display flags at
    /// the same index, so the config's arrays need at least as many entries as the instance has
    /// renderers.
    /// </summary>
    private void ChangeConfig(ARGroupTriggerableObject groupObject, IFactoryConfig currentConfig, ARGroupObjectFactoryCenter factoryCenter, int materialIdOffset = 0)
    {
        ARGroupTriggerableObject.RendererInfo[] renderersInfo = groupObject.RenderersInfo;

        ARGroupObjectFactoryConfig config = currentConfig as ARGroupObjectFactoryConfig;

        int materialsCnt = 0;

        for (int i = renderersInfo.Length - 1; i > -1; i--)
        {
            MeshConfig meshConfig = config.GetMeshConfig(i);

            // When m_changeMesh is set, a mesh ID of -1 or lower clears the mesh instead of
            // loading one.
            if (meshConfig.m_changeMesh)
            {
                if(meshConfig.m_meshID > -1)
                {
                    renderersInfo[i].ChangeMesh(factoryCenter.GetBaseMesh(meshConfig.m_meshID));
                }
                else
                {
                    renderersInfo[i].ChangeMesh(null);
                }
            }

            renderersInfo[i].displayAtStart = config.m_displayMeshesAtStart[i];
            renderersInfo[i].displayWhenTriggered = config.m_displayMeshesWhenTriggered[i];

            if(meshConfig.m_changePositionRotation)
            {
                renderersInfo[i].SetLocalPositionRotation(meshConfig.m_newPosition, meshConfig.m_newEulerAngles);
            }

            // A renderer without material changes keeps its current materials, but it has already
            // had its mesh, visibility and position updated above.
            if (!meshConfig.m_changeMaterials)
            {
                continue;//Nothing else to do for this object...
            }

            materialsCnt = meshConfig.m_materialIDs.Length;
            // A single material ID uses the one-slot array; any other count fills two slots from
            // the first two IDs.
            if (materialsCnt != 1)
            {
                // The static arrays are created once and refilled for each renderer instead of
                // allocating a new array per assignment.
                if (s_dualMaterialsArray == null)
                {
                    s_dualMaterialsArray = new Material[2];
                }

                for (int j = 0; j < 2; j++)
                {
                    int materialID = meshConfig.m_materialIDs[j];
                    // Multiples of 100 are shared by all variants and never shifted; with offset
                    // 2, ID 300 stays 300 while 305 becomes 307.
                    if(materialID % 100 != 0)
                    {
                        materialID += materialIdOffset;
                    }
                    s_dualMaterialsArray[j] = factoryCenter.GetMaterial(materialID);
                }

                renderersInfo[i].renderer.sharedMaterials = s_dualMaterialsArray;
            }
            else
            {
                if (s_monoMaterialArray == null)
                {
                    s_monoMaterialArray = new Material[1];
                }

                int materialID = meshConfig.m_materialIDs[0];
                if (materialID % 100 != 0)
                {
                    materialID += materialIdOffset;
                }

                s_monoMaterialArray[0] = factoryCenter.GetMaterial(materialID);
                renderersInfo[i].renderer.sharedMaterials = s_monoMaterialArray;
            }
        }

        // Every listed transform gets the same uniform scale; for example, m_renderersScale 1.5
        // gives (1.5, 1.5, 1.5).
        UnityEngine.Transform[] objectsToScale = groupObject.ObjectsToScale;
        for (int i = objectsToScale.Length - 1; i > -1; i--)
        {
            objectsToScale[i].localScale = Vector3.one * config.m_renderersScale;
        }

        // Exactly two UI canvas placements are applied, at indices 0 and 1, so the config needs at
        // least two entries.
        for (int i = 0; i < 2; i++)
        {
            UnscaledTransformInfo uiPlacementInfo = config.m_uiCanvasPlacement[i];
            groupObject.SetUiPositionRotation(i, uiPlacementInfo.position, uiPlacementInfo.rotation);
        }

        //Update the colliders dimensions and size...
        groupObject.ChangeTriggerDimensions(config.m_collidersOffsetAndSize[1], config.m_collidersOffsetAndSize[0]);
        // Together with the trigger call above, this uses entries 0 and 1 of
        // m_collidersOffsetAndSize for the trigger and entries 2 and 3 for the collider, each pair
        // passed with the higher index first.
        groupObject.ChangeColliderDimensions(config.m_collidersOffsetAndSize[3], config.m_collidersOffsetAndSize[2]);

        groupObject.m_currentConfigID = config.m_groupObjectType;
        groupObject.m_category = config.m_groupCategory;
        // The ravenous power reduction for this category lowers the requirement; for example, 5
        // required with a reduction of 2 leaves 3.
        int requiredCharsReduction = ((Singleton<REPlayerPowersManager>.Instance as ARPlayerPowersManager).GetRavenousPowerReduction(config.m_groupCategory));
        groupObject.m_requiredCharacters = config.m_requiredCharacters - requiredCharsReduction;//Update the required characters count with the ravenous power reduction...
        groupObject.m_playAnimations = config.m_playAnimations;
        groupObject.UpdateSoundIDs(config.m_idleSoundID, config.m_triggeredSoundID);

        // The trigger FX config is only stored on the object, while the idle FX configs are handed
        // to LoadIdleFxs.
        groupObject.m_triggerFxConfig = config.m_triggerFxConfig;
        groupObject.LoadIdleFxs(config.m_idleFxConfigs);
    }
}
