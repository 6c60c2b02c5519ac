using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Config that keeps track of level data (how blocks are set ...).
/// </summary>
public class RELevelConfig : Singleton<RELevelConfig>
{
    #region members

    #region Data

    /// <summary>
    /// Info on various landscapes.
    /// </summary>
    [SerializeField]
    protected RELandscapeInfo[] m_landscapesInfo;

    /// <summary>
    /// Landscape used for transition.
    /// </summary>
    [SerializeField]
    protected RELandscapeInfo m_transitionLandscape;

    /// <summary>
    /// Link ids to idx in m_landscapesInfo. Prevent iterating over whole array when getting info for a specific landscape.
    /// At first we use a fast dirty algo with idx = id, but later that's no more possible.
    /// </summary>
    protected Dictionary<int, int> m_landscapeIdToIdx;

    #endregion

    #endregion

    #region MonoBehaviour

    void OnDestroy()
    {
        OnDestroyCommon();
    }

    /// <summary>
    /// OnDestroy.
    /// </summary>
    protected void OnDestroyCommon()
    {
        if (m_landscapesInfo != null)
        {
            System.Array.Clear(m_landscapesInfo, 0, m_landscapesInfo.Length);
            m_landscapesInfo = null;
        }

        m_transitionLandscape = null;
    }

    #endregion

    #region API

    /// <summary>
    /// Init config.
    /// </summary>
    public virtual void Init()
    {
        if (s_instance == null)
            s_instance = this;

        // The id-to-index map is built only once. Landscapes added to m_landscapesInfo later are
        // not indexed, and with duplicate ids the lowest index wins, because the loop runs
        // backwards.
        if (m_landscapeIdToIdx == null)
        {
            m_landscapeIdToIdx = new Dictionary<int, int>();
            for (int i = m_landscapesInfo.Length - 1; i > -1; --i)
            {
                m_landscapeIdToIdx[m_landscapesInfo[i].m_landscapeID] = i;
            }
        }
    }
    #region Getters

    /// <summary>
    /// Get a landscape with all tiles loaded.
    /// </summary>
    /// <param name="currentLandscape">Landscape at this point.</param>
    /// <returns>Landscape with loaded tiles.</returns>
    public RELandscapeInfo GetLandscapeWithLoadedBlocks(RELandscapeInfo currentLandscape)
    {
        // Loads the decoration block infos of every decoration and background layer of the
        // landscape, then returns the same instance so callers can chain.
        REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;

        // Load decorations blocks info for all layers.

        int layersCnt = currentLandscape.m_decorationLayers.Length;
        for (int layerIdx = 0; layerIdx < layersCnt; ++layerIdx)
        {
            RELandscapeInfo.DecorationBlocksLayer currentDecorationLayer = currentLandscape.m_decorationLayers[layerIdx];

            for (int blockIdx = 0, blocksCnt = currentDecorationLayer.m_decorationBlocksInfos.Length; blockIdx < blocksCnt; ++blockIdx)
            {
                resourcesManager.m_decorationBlocksGlobalInfos.LoadDecorationBlockInfo(currentDecorationLayer.m_decorationBlocksInfos[blockIdx].m_decorationInfoID);
            }
        }

        // Backgrounds layers.
        layersCnt = currentLandscape.m_backgroundsLayers.Length;
        for (int layerIdx = 0; layerIdx < layersCnt; ++layerIdx)
        {
            RELandscapeInfo.DecorationBlocksLayer currentDecorationLayer = currentLandscape.m_backgroundsLayers[layerIdx];

            for (int blockIdx = 0, blocksCnt = currentDecorationLayer.m_decorationBlocksInfos.Length; blockIdx < blocksCnt; ++blockIdx)
            {
                resourcesManager.m_decorationBlocksGlobalInfos.LoadDecorationBlockInfo(currentDecorationLayer.m_decorationBlocksInfos[blockIdx].m_decorationInfoID);
            }
        }

        return currentLandscape;
    }

    /// <summary>
    /// Get landscape with corresponding landscape ID.
    /// </summary>
    /// <param name="landscapeID">Given landscape ID.</param>
    /// <returns>Matching landscape info.</returns>
    public RELandscapeInfo GetLoadedLandscape(int landscapeID)
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown id, including the
        // transition landscape's id; GetLandscapeInfo handles that id separately.
        int currentLandscapeIdx = m_landscapeIdToIdx[landscapeID];
        return GetLandscapeWithLoadedBlocks(m_landscapesInfo[currentLandscapeIdx]);
    }

    /// <summary>
    /// Get landscape info for a given landscape ID.
    /// </summary>
    /// <param name="landscapeID">Landscape ID we want to get landscape info for.</param>
    /// <returns>Landscape info with matching ID.</returns>
    public RELandscapeInfo GetLandscapeInfo(int landscapeID)
    {
        // The transition landscape is not in m_landscapesInfo, so its id is matched before the
        // dictionary is looked up.
        if (landscapeID != m_transitionLandscape.m_landscapeID)
        {
            int currentLandscapeIdx = m_landscapeIdToIdx[landscapeID];
            return m_landscapesInfo[currentLandscapeIdx];
        }
        return m_transitionLandscape;
    }

    /// <summary>
    /// Get landscape with corresponding landscape ID.
    /// </summary>
    /// <param name="landscapeIdx">Landscape index.</param>
    /// <returns>Matching landscape info.</returns>
    public RELandscapeInfo GetLoadedLandscapeFromIdx(int landscapeIdx)
    {
        return GetLandscapeWithLoadedBlocks(m_landscapesInfo[landscapeIdx]);
    }

    /// <summary>
    /// Get landscapes count.
    /// </summary>
    /// <returns> Number of landscapes in the level. </returns>
    public int GetLandscapeCnt()
    {
        return m_landscapesInfo.Length;
    }

    /// <summary>
    /// The default landscape is always the first entry, so m_landscapesInfo must not be empty.
    /// </summary>
    public RELandscapeInfo GetDefaultLandscape()
    {
        return GetLandscapeWithLoadedBlocks(m_landscapesInfo[0]);
    }

    /// <summary>
    /// Get default landscape ID.
    /// </summary>
    /// <returns>ID of the default landscape.</returns>
    public int GetDefaultLandscapeID()
    {
        return m_landscapesInfo[0].m_landscapeID;
    }

    /// <summary>
    /// Called when a landscape is chosen.
    /// </summary>
    /// <param name="landscapeIdx">Index of the newly chosen landscape.</param>
    public virtual void OnLandscapeChosen(int landscapeIdx)
    {
    }

    public RELandscapeInfo GetLoadedTransitionLandscape()
    {
        return GetLandscapeWithLoadedBlocks(m_transitionLandscape);
    }

    public RELandscapeInfo GetTransitionLandscape()
    {
        return m_transitionLandscape;
    }

    public int GetTransitionLandscapeID()
    {
        return m_transitionLandscape.m_landscapeID;
    }

    public RELandscapeInfo GetLandscape(int landscapeID)
    {
        return m_landscapesInfo[m_landscapeIdToIdx[landscapeID]];
    }

    public int GetLandscapeID(int landscapeIdx)
    {
        return m_landscapesInfo[landscapeIdx].m_landscapeID;
    }

    public RELandscapeInfo GetLansdcapeByIdx(int landscapeIdx)
    {
        return m_landscapesInfo[landscapeIdx];
    }
    #endregion

    #endregion
}
