/*
 * Holds a serialized, nested table of material type indices. The levels are level object type,
 * then object, then renderer, then material slot. The shared instance is registered on Awake if
 * none is set, and OnDestroyCommon drops the table for subclasses to call during teardown.
 */
using System;

public class REMaterialTypesContainer : Singleton<REMaterialTypesContainer>
{
    /// <summary>
    /// Index of each level object type in m_objectsMaterialsType, in ARLevelMaterialsManager.MaterialsObjectTypesIdx order.
    /// </summary>
    public enum ObjectType { GroundBlocks, DecoBlocks, Obstacles, CollectiblePathParts, GroupObjects, GroundBlockParts }

    [Serializable]
    public class RendererMaterialsType
    {
        /// <summary>
        /// One material type index per material slot of a renderer.
        /// </summary>
        public int[] materialsType;

        public RendererMaterialsType(int materialsCnt)
        {
            materialsType = new int[materialsCnt];
        }
    }

    [Serializable]
    public class ObjectRenderersMaterialsType
    {
        /// <summary>
        /// Identifier stored with each object's renderer table.
        /// </summary>
        public int m_id;
        public RendererMaterialsType[] m_renderersMaterialsType;

        public ObjectRenderersMaterialsType(int renderersCnt)
        {
            m_renderersMaterialsType = new RendererMaterialsType[renderersCnt];
        }
    }

    [Serializable]
    public class LevelObjectMaterialsType
    {
        public ObjectRenderersMaterialsType[] m_objectsMaterialsType;


        public LevelObjectMaterialsType(int currentTypeCnt)
        {
            m_objectsMaterialsType = new ObjectRenderersMaterialsType[currentTypeCnt];
        }
    }

    public LevelObjectMaterialsType[] m_objectsMaterialsType;

    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    /// <summary>
    /// The base has no ground block part data and returns null; subclasses override this to look up
    /// a part's renderer table.
    /// </summary>
    virtual public ObjectRenderersMaterialsType GetGroundBlockPartMaterialsType(int partID)
    {
        return null;
    }

    protected void OnDestroyCommon()
    {
        m_objectsMaterialsType = null;
    }
}
