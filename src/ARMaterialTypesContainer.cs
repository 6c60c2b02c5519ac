/*
 * Exposes per-category lookups into the inherited two-level m_objectsMaterialsType table. The
 * outer index is an ObjectType value cast to int, and the inner index is the ID the caller passes,
 * so each getter returns the ObjectRenderersMaterialsType for one object of one category.
 */
using UnityEngine;

/// <summary>
/// Responsible for storing lists of Material instances shared between levels.
/// </summary>
public class ARMaterialTypesContainer : REMaterialTypesContainer
{
    public ARMaterialTypesContainer() : base()
    { }
    #region Callbacks

    /// <summary>
    /// Unity calls this when the component is destroyed, and all cleanup is left to the base
    /// class's OnDestroyCommon.
    /// </summary>
    private void OnDestroy()
    {
        this.OnDestroyCommon();
    }

    #endregion Callbacks

    #region Public API

    public REMaterialTypesContainer.ObjectRenderersMaterialsType GetGroundBlockMaterialsType(int blockID)
    {
        return m_objectsMaterialsType[(int)ObjectType.GroundBlocks].m_objectsMaterialsType[blockID];
    }

    public REMaterialTypesContainer.ObjectRenderersMaterialsType GetDecoBlockMaterialsType(int blockID)
    {
        return m_objectsMaterialsType[(int)ObjectType.DecoBlocks].m_objectsMaterialsType[blockID];
    }

    public REMaterialTypesContainer.ObjectRenderersMaterialsType GetObstaclesMaterialsType(int obstacleID)
    {
        return m_objectsMaterialsType[(int)ObjectType.Obstacles].m_objectsMaterialsType[obstacleID];
    }

    /// <summary>
    /// This is the only getter here that overrides a base member, so base-class callers of
    /// GetGroundBlockPartMaterialsType reach this table. As with every getter here, no range check
    /// is made on the ID before indexing.
    /// </summary>
    public override REMaterialTypesContainer.ObjectRenderersMaterialsType GetGroundBlockPartMaterialsType(int partID)
    {
        return m_objectsMaterialsType[(int)ObjectType.GroundBlockParts].m_objectsMaterialsType[partID];
    }

    public REMaterialTypesContainer.ObjectRenderersMaterialsType GetCollectiblePathPartMaterialsType(int pathPartID)
    {
        return m_objectsMaterialsType[(int)ObjectType.CollectiblePathParts].m_objectsMaterialsType[pathPartID];
    }

    public REMaterialTypesContainer.ObjectRenderersMaterialsType GetGroupObjectMaterialsType(int groupObjectID)
    {
        return m_objectsMaterialsType[(int)ObjectType.GroupObjects].m_objectsMaterialsType[groupObjectID];
    }
    #endregion Public API
}
