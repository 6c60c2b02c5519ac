/*
 * Loads and serves level materials by integer ID through a resource pack container. Negative IDs
 * mean "no material" and are ignored. A landscape's materials can be loaded synchronously,
 * requested asynchronously all at once, or requested one per frame through a coroutine. Init must
 * run before any lookup, because it prepares the pack container and the per-landscape slots.
 * Ground block, path part and landscape change handling are left as empty virtual hooks for
 * subclasses.
 */
using System.Collections;
using UnityEngine;

public class RELevelMaterialsManager : Singleton<RELevelMaterialsManager>
{
    /// <summary>
    /// One slot of landscape materials, indexed by object type and then by material index.
    /// </summary>
    public class LandscapeMaterials
    {
        public int m_landscapeID;
        public Material[][] m_materialsPerObjectType;    

        public LandscapeMaterials(int objectsTypesCnt)
        {
            if (m_materialsPerObjectType == null)
            {
                m_materialsPerObjectType = new Material[objectsTypesCnt][];
            }
        }

        /// <summary>
        /// Allocates only on the first call for a type; later calls keep the first array, even if
        /// they pass a different count.
        /// </summary>
        public void InitObjectType(int objectType, int materialsCnt)
        {
            if (m_materialsPerObjectType[objectType] == null)
            {
                m_materialsPerObjectType[objectType] = new Material[materialsCnt];
            }
        }
    }

    public int[] m_materialsNumberPerType;
    public UnityCustom.ResourcePackContainer m_materialsPacks;

    protected LandscapeMaterials[] m_activeLandscapeMaterials;
    /// <summary>
    /// Number of landscape slots allocated by InitCommon.
    /// </summary>
    protected int m_storedMaterialsLandscapeCnt = 3;

    protected Material[] m_dualMaterialsChachedArray;
    protected int m_maxBaseObjectTypeIdx = -1;

    protected void OnDestroyCommon()
    {
        if (m_activeLandscapeMaterials != null)
        {
            System.Array.Clear(m_activeLandscapeMaterials, 0, m_activeLandscapeMaterials.Length);
            m_activeLandscapeMaterials = null;
        }

        if (m_dualMaterialsChachedArray != null)
        {
            System.Array.Clear(m_dualMaterialsChachedArray, 0, m_dualMaterialsChachedArray.Length);
            m_dualMaterialsChachedArray = null;
        }

        m_materialsNumberPerType = null;
    }

    virtual public void Init()
    {
        InitCommon();
    }

    public void InitCommon()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }

        // The first call allocates the slots. Later calls keep the existing slot objects and set
        // their landscape ID to -1, so they no longer count as holding any landscape.
        if (m_activeLandscapeMaterials == null)
        {
            m_activeLandscapeMaterials = new LandscapeMaterials[m_storedMaterialsLandscapeCnt];
        }
        else
        {
            for (int i = 0; i < m_storedMaterialsLandscapeCnt; ++i)
            {
                if (m_activeLandscapeMaterials[i] != null)
                {
                    m_activeLandscapeMaterials[i].m_landscapeID = -1;
                }
            }
        }

        // Runs on every Init, including re-inits, before any GetResource or Load call on the pack.
        m_materialsPacks.Init();
    }

    public Material GetLevelMaterialById(int materialID)
    {
        // A negative ID stands for no material, so this returns null without touching the pack.
        if (materialID < 0)
        {
            return null;
        }

        return m_materialsPacks.GetResource<Material>(materialID);
    }

    public void LoadMaterialAsync(int materialID)
    {
        if (materialID < 0)
        {
            return;
        }

        m_materialsPacks.LoadResourceAsync<Material>(materialID);
    }

    public void LoadMaterial(int materialID)
    {
        if (materialID < 0)
        {
            return;
        }

        m_materialsPacks.LoadResource<Material>(materialID);
    }

    #region MATERIALS_LOADING_ASYNC
    public void PreLoadLandscapeMaterials(RELandscapeInfo landscapeInfo)
    {
        LoadLevelMaterialsAsync(landscapeInfo);
    }

    /// <summary>
    /// Issues one async request for each material ID listed under each object type of the
    /// landscape, with no waiting between requests.
    /// </summary>
    protected void LoadLevelMaterialsAsync(RELandscapeInfo landscape)
    {
        int materialsTypeCnt = landscape.m_materialsPerObjectType.Length;

        for (int t = 0; t < materialsTypeCnt; ++t)
        {
            for (int i = 0; i < landscape.m_materialsPerObjectType[t].m_materialsToUse.Length; ++i)
            {
                LoadMaterialAsync(landscape.m_materialsPerObjectType[t].m_materialsToUse[i]);
            }
        }
    }

    public IEnumerator PreLoadLandscapeMaterialsYield(RELandscapeInfo landscapeInfo)
    {
        return LoadLevelMaterialsAsyncYield(landscapeInfo);
    }

    /// <summary>
    /// Meant to run as a Unity coroutine: yield return null waits one frame after each request. A
    /// landscape with 3 and 2 materials in two types spreads its 5 requests over 5 frames.
    /// </summary>
    protected IEnumerator LoadLevelMaterialsAsyncYield(RELandscapeInfo landscape)
    {
        int materialsTypeCnt = landscape.m_materialsPerObjectType.Length;

        for (int t = 0; t < materialsTypeCnt; ++t)
        {
            for (int i = 0; i < landscape.m_materialsPerObjectType[t].m_materialsToUse.Length; ++i)
            {
                LoadMaterialAsync(landscape.m_materialsPerObjectType[t].m_materialsToUse[i]);

                yield return null;
            }
        }
    }
    #endregion

    #region MATERIALS_LOADING_FROM_RESOURCES
    public void LoadLandscapeMaterials(RELandscapeInfo landscapeInfo)
    {
        LoadLevelMaterials(landscapeInfo);
    }

    /// <summary>
    /// Same walk as the async version, but each material is loaded synchronously before the call
    /// returns.
    /// </summary>
    protected void LoadLevelMaterials(RELandscapeInfo landscape)
    {
        int materialsTypeCnt = landscape.m_materialsPerObjectType.Length;

        for (int t = 0; t < materialsTypeCnt; ++t)
        {
            for (int i = 0; i < landscape.m_materialsPerObjectType[t].m_materialsToUse.Length; ++i)
            {
                LoadMaterial(landscape.m_materialsPerObjectType[t].m_materialsToUse[i]);
            }
        }
    }
    #endregion

    /// <summary>
    /// The base returns null; subclasses that own ground block materials override this.
    /// </summary>
    virtual public Material GetGroundBlockMaterial(int materialType)
    {
        return null;
    }

    virtual public Material GetGroundBlockPartMaterial(int materialType)
    {
        return null;
    }

    virtual public void LoadGroundBlockPartMaterialAsync(int materialType, RELandscapeInfo landscapeInfo)
    {
        //implement in child class
    }

    virtual public void LoadGroundBlockPartMaterial(int materialType, RELandscapeInfo landscapeInfo)
    {
        //implement in child class
    }

    /// <summary>
    /// landscapeID defaults to -1, which callers use when they give no specific landscape.
    /// </summary>
    virtual public void SetCollectiblePathPartMaterials(RECollectiblePathAdditionalPart pathPart, int landscapeID = -1)
    {
        //implement in child class
    }

    virtual public void ChangeLandscape(RELandscapeInfo newLandscape)
    {
        //implement in child class
    }

}
