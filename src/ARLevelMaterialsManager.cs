/*
 * Keeps a few per-landscape material tables and assigns materials from them to the renderers of
 * decoration blocks, obstacles and collectible path parts. Init gets the material-type container
 * from the singleton, and ChangeLandscape rotates the stored tables so that slot 0 holds the new
 * landscape's materials, looked up by id. Each Set method asks the container which material index
 * each renderer slot takes for the object's id. It then reads that index from slot 0, or from the
 * stored table whose landscape id matches. A negative index keeps the renderer's current material,
 * and one two-element array is reused for every dual-material renderer.
 */
using UnityEngine;

public class ARLevelMaterialsManager : RELevelMaterialsManager
{
    /// <summary>
    /// These values are the outer index into m_materialsPerObjectType, both in the stored tables
    /// and in RELandscapeInfo, so their order must match the order of those arrays.
    /// </summary>
    public enum MaterialsObjectTypesIdx
    {
        GROUND_BLOCKS,
        DECORATION_BLOCK,
        OBSTACLES,
        COLLECTIBLE_PATH_PARTS,
        GROUP_OBJECTS,
        BLOCK_PARTS,
    }
    /// <summary>
    /// Stays null after Init if the singleton is not an ARMaterialTypesContainer, because the
    /// as-cast yields null.
    /// </summary>
    protected ARMaterialTypesContainer m_materialTypeContainer;
    void OnDestroy()
    {
        OnDestroyCommon();
        m_materialTypeContainer = null;
    }

    public override void Init()
    {
        InitCommon();
        // A container that is already set is kept, so calling Init again does not replace it.
        if (m_materialTypeContainer == null)
        {
            m_materialTypeContainer = Singleton<REMaterialTypesContainer>.Instance as ARMaterialTypesContainer;
        }
    }

    /// <summary>
    /// With m_storedMaterialsLandscapeCnt 3 and slots [A,B,C], the rotation gives [B,C,A]. Slot 0
    /// (B's table) is then reused for the new landscape, and A stays findable by id in the last
    /// slot.
    /// </summary>
    public override void ChangeLandscape(RELandscapeInfo newLandscape)
    {
        int materialsTypesCnt = m_materialsNumberPerType.Length;
        
        RELevelMaterialsManager.LandscapeMaterials tempLandscapeMaterials = m_activeLandscapeMaterials[0];
        for (int i = 0; i < m_storedMaterialsLandscapeCnt - 1; ++i)
        {
            m_activeLandscapeMaterials[i] = m_activeLandscapeMaterials[i + 1];
        }
        m_activeLandscapeMaterials[m_storedMaterialsLandscapeCnt - 1] = tempLandscapeMaterials;
        tempLandscapeMaterials = m_activeLandscapeMaterials[0];
        // The first time, slot 0 is empty and gets a new table, with one array per object type
        // sized by m_materialsNumberPerType.
        if (m_activeLandscapeMaterials[0] == null)
        {
            m_activeLandscapeMaterials[0] = new RELevelMaterialsManager.LandscapeMaterials(materialsTypesCnt);
            tempLandscapeMaterials = m_activeLandscapeMaterials[0];
            for (int i = 0; i < materialsTypesCnt; ++i)
            {
                if (tempLandscapeMaterials.m_materialsPerObjectType[i] == null)
                {
                    tempLandscapeMaterials.m_materialsPerObjectType[i] = new Material[m_materialsNumberPerType[i]];
                }
            }
        }
        // The reused table only has its id changed here, so types skipped by the loop below keep
        // the materials it held before.
        tempLandscapeMaterials.m_landscapeID = newLandscape.m_landscapeID;
        for (int i = 0; i < materialsTypesCnt; ++i)
        {
            // Types with no slots, or with no materials listed for the new landscape, are left
            // alone. Otherwise every slot j is filled from m_materialsToUse[j], so that list needs
            // at least as many entries as the stored array has.
            if (m_materialsNumberPerType[i] != 0 && newLandscape.m_materialsPerObjectType[i].m_materialsToUse.Length > 0)
            {
                for (int j = 0; j < tempLandscapeMaterials.m_materialsPerObjectType[i].Length; ++j)
                {
                    tempLandscapeMaterials.m_materialsPerObjectType[i][j] = GetLevelMaterialById(newLandscape.m_materialsPerObjectType[i].m_materialsToUse[j]);
                }
            }
        }
    }
    /// <summary>
    /// Only the first renderer entry of the decoration type is read, and it is applied to the
    /// block's single renderer using slot 0, the current landscape.
    /// </summary>
    public void SetDecorationBlockMaterials(REDecorationBlock decorationBlock)
    {
        if (m_dualMaterialsChachedArray == null)
        {
            m_dualMaterialsChachedArray = new Material[2];
        }
        REMaterialTypesContainer.ObjectRenderersMaterialsType rMType = m_materialTypeContainer.GetDecoBlockMaterialsType(decorationBlock.m_decorationID);
        RELevelMaterialsManager.LandscapeMaterials activeLandscapeMaterials = m_activeLandscapeMaterials[0];
        if (rMType.m_renderersMaterialsType[0].materialsType.Length == 2)
        {
            for (int i = 0; i < 2; ++i)
            {
                int materialType = rMType.m_renderersMaterialsType[0].materialsType[i];
                // A negative index means the slot keeps its material; e.g. types [3,-1] take
                // decoration material 3 for slot 0 and keep the renderer's second material.
                if (materialType > -1)
                {
                    m_dualMaterialsChachedArray[i] = activeLandscapeMaterials.m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.DECORATION_BLOCK][materialType];
                }
                else
                {
                    m_dualMaterialsChachedArray[i] = decorationBlock.m_renderer.sharedMaterials[i];
                }
            }
            decorationBlock.m_renderer.sharedMaterials = m_dualMaterialsChachedArray;
        }
        else
        {
            // Any length other than two uses only the first index, and a negative index leaves the
            // renderer untouched.
            int materialType = rMType.m_renderersMaterialsType[0].materialsType[0];
            if (materialType > -1)
            {
                decorationBlock.m_renderer.sharedMaterial = activeLandscapeMaterials.m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.DECORATION_BLOCK][materialType];
            }
        }
    }
    /// <summary>
    /// A negative landscapeID uses the current landscape. Otherwise the id must be one of the
    /// tables still stored by ChangeLandscape, or activeLandscapeMaterials stays null.
    /// </summary>
    public void SetObstacleMaterials(REObstacle obstacle, int landscapeID = -1)
    {
        if (m_dualMaterialsChachedArray == null)
        {
            m_dualMaterialsChachedArray = new Material[2];
        }
        // Entries of the type info are matched to renderers by position, so it needs at least as
        // many entries as the obstacle has renderers.
        int rMNumber = obstacle.m_renderersInfo.Length;
        REMaterialTypesContainer.ObjectRenderersMaterialsType rMType = m_materialTypeContainer.GetObstaclesMaterialsType(obstacle.m_obstacleID);
        RELevelMaterialsManager.LandscapeMaterials activeLandscapeMaterials = null;
        if (landscapeID < 0)
        {
            activeLandscapeMaterials = m_activeLandscapeMaterials[0];
        }
        else
        {
            for (int i = 0; i < m_storedMaterialsLandscapeCnt; ++i)
            {
                if (m_activeLandscapeMaterials[i] != null && m_activeLandscapeMaterials[i].m_landscapeID == landscapeID)
                {
                    activeLandscapeMaterials = m_activeLandscapeMaterials[i];
                    break;
                }
            }
        }
        for (int i = 0; i < rMNumber; ++i)
        {
            Renderer rend = obstacle.m_renderersInfo[i].renderer;
            if (rMType.m_renderersMaterialsType[i].materialsType.Length == 2)
            {
                // Each dual renderer refills the same shared array before assigning it, so its
                // values reflect only the renderer being handled.
                for (int j = 0; j < 2; ++j)
                {
                    int materialType = rMType.m_renderersMaterialsType[i].materialsType[j];
                    if (materialType > -1)
                    {
                        m_dualMaterialsChachedArray[j] = activeLandscapeMaterials.m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.OBSTACLES][materialType];
                    }
                    else
                    {
                        m_dualMaterialsChachedArray[j] = rend.sharedMaterials[j];
                    }
                }
                rend.sharedMaterials = m_dualMaterialsChachedArray;
            }
            else
            {
                int materialType = rMType.m_renderersMaterialsType[i].materialsType[0];
                if (materialType > -1)
                {
                    rend.sharedMaterial = activeLandscapeMaterials.m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.OBSTACLES][materialType];
                }
            }
        }
    }
    public void TryLoadObstaclesMaterialsAsync(int obstacleID, int landscapeID = -1)
    {
    }
    /// <summary>
    /// Both ground getters read from slot 0, so they return materials of the landscape set by the
    /// last ChangeLandscape.
    /// </summary>
    public override Material GetGroundBlockMaterial(int materialType)
    {
        return m_activeLandscapeMaterials[0].m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.GROUND_BLOCKS][materialType];
    }

    public override Material GetGroundBlockPartMaterial(int materialType)
    {
        return m_activeLandscapeMaterials[0].m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.BLOCK_PARTS][materialType];
    }
    /// <summary>
    /// The material type is mapped to a material id through the given landscape's block-part list,
    /// not the stored tables, so this can load before that landscape becomes active.
    /// </summary>
    public override void LoadGroundBlockPartMaterialAsync(int materialType, RELandscapeInfo landscapeInfo)
    {
        LoadMaterialAsync(landscapeInfo.m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.BLOCK_PARTS].m_materialsToUse[materialType]);
    }

    /// <summary>
    /// Same mapping as the async loader, but it calls the base class's synchronous LoadMaterial.
    /// </summary>
    public override void LoadGroundBlockPartMaterial(int materialType, RELandscapeInfo landscapeInfo)
    {
        LoadMaterial(landscapeInfo.m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.BLOCK_PARTS].m_materialsToUse[materialType]);
    }

    public override void SetCollectiblePathPartMaterials(RECollectiblePathAdditionalPart pathPart, int landscapeID = -1)
    {
        if (m_dualMaterialsChachedArray == null)
        {
            m_dualMaterialsChachedArray = new Material[2];
        }
        int rMNumber = pathPart.m_renderers.Length;
        // The container is resolved here as in Init, so this method also works if Init has not
        // run.
        if (m_materialTypeContainer == null)
        {
            m_materialTypeContainer = Singleton<REMaterialTypesContainer>.Instance as ARMaterialTypesContainer;
        }
        REMaterialTypesContainer.ObjectRenderersMaterialsType rMType = m_materialTypeContainer.GetCollectiblePathPartMaterialsType(pathPart.m_partID);
        RELevelMaterialsManager.LandscapeMaterials activeLandscapeMaterials = null;
        if (landscapeID < 0)
        {
            activeLandscapeMaterials = m_activeLandscapeMaterials[0];
        }
        else
        {
            for (int i = 0; i < m_storedMaterialsLandscapeCnt; ++i)
            {
                if (m_activeLandscapeMaterials[i] != null && m_activeLandscapeMaterials[i].m_landscapeID == landscapeID)
                {
                    activeLandscapeMaterials = m_activeLandscapeMaterials[i];
                    break;
                }
            }
        }
        // Works like the obstacle loop, but takes its renderers straight from m_renderers and
        // reads the collectible-path-part material column.
        for (int i = 0; i < rMNumber; ++i)
        {
            Renderer rend = pathPart.m_renderers[i];
            if (rMType.m_renderersMaterialsType[i].materialsType.Length == 2)
            {
                for (int j = 0; j < 2; ++j)
                {
                    int materialType = rMType.m_renderersMaterialsType[i].materialsType[j];
                    if (materialType > -1)
                    {
                        m_dualMaterialsChachedArray[j] = activeLandscapeMaterials.m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.COLLECTIBLE_PATH_PARTS][materialType];
                    }
                    else
                    {
                        m_dualMaterialsChachedArray[j] = rend.sharedMaterials[j];
                    }
                }
                rend.sharedMaterials = m_dualMaterialsChachedArray;
            }
            else
            {
                int materialType = rMType.m_renderersMaterialsType[i].materialsType[0];
                if (materialType > -1)
                {
                    rend.sharedMaterial = activeLandscapeMaterials.m_materialsPerObjectType[(int)MaterialsObjectTypesIdx.COLLECTIBLE_PATH_PARTS][materialType];
                }
            }
        }
    }
}
