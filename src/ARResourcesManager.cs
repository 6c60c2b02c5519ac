/*
 * Holds inspector-assigned resource lists and factory centers for group objects, jails,
 * accelerators, demo characters, paints, gameplay panels and jumpers. Init starts the three AR
 * factory centers once per scene before the base initialization. The remaining methods forward to
 * factories cast to their AR-specific types. OnDestroy runs the base cleanup and drops every
 * reference.
 */
using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;
using UnityEngine;

/// <summary>
/// Responsible for loading and storing resources used between levels.
/// </summary>
public class ARResourcesManager : REResourcesManager
{
    #region Members/Properties

    [Header("Group Objects")]
    public FactoryCenter m_groupObjectsFactoryCenter;
    /// <summary>
    /// Source of the canvas pools that ARPoolsManager builds, one pool per entry.
    /// </summary>
    public PoolableResourceInfoList m_groupObjectCanvas;

    [Header("Jails")]
    public PoolableResourceInfoList m_jailResourceInfos;

    [Header("Accelerators")]
    public PoolableResourceInfoList m_acceleratorsInfos;

    [Header("Menu demo")]
    public ResourceInfoList m_demoCharactersInfos;

    [Header("Gameplays")]
    public PoolableResourceInfoList m_paintResources;
    public ARGameplayChangePanelFactoryCenter m_gameplayChangePanelFactoryCenter;
    public ARSpecificGameplaysFactoryCenter m_specificGameplaysFactoryCenter;

    [Header("Jumper")]
    public PoolableResourceInfoList m_jumperResources;

    #endregion Members/Properties

    #region Public API

    public ARResourcesManager()
    { }

    #region Callbacks

    private void OnDestroy()
    {
        this.OnDestroyCommon();

        m_groupObjectsFactoryCenter = null;
        m_jailResourceInfos = null;
        m_acceleratorsInfos = null;
        m_demoCharactersInfos = null;
        m_groupObjectCanvas = null;
        m_paintResources = null;
        m_gameplayChangePanelFactoryCenter = null;
        m_specificGameplaysFactoryCenter = null;
        m_jumperResources = null;
    }

    #endregion Callbacks


    /// <summary>
    /// The m_wasInitThisScene guard makes repeated calls within a scene do nothing. The AR
    /// factories are initialized before base.Init, and paint sprites are preloaded only when isGame
    /// is true.
    /// </summary>
    public override void Init(bool isGame)
    {
        if (m_wasInitThisScene)
        {
            return;
        }

        m_gameplayChangePanelFactoryCenter.Init();
        m_groupObjectsFactoryCenter.Init();
        m_specificGameplaysFactoryCenter.Init();

        if (isGame)
        {
            PreloadPaintSprites();
        }

        base.Init(isGame);
    }

    /// <summary>
    /// Assumes m_groupObjectsFactoryCenter is an ARGroupObjectFactoryCenter, because the material
    /// comes from that type's GetMaterial.
    /// </summary>
    public override Material GetCollectibleMaterial(int collectibleId)
    {
        return (m_groupObjectsFactoryCenter as ARGroupObjectFactoryCenter).GetMaterial(collectibleId);
    }

    public override void OnSceneLoading(int levelID)
    {
        // The base scene-loading step runs first, then the AR character factory tries to load
        // prefabs for levelID.
        base.OnSceneLoading(levelID);
        (m_charactersFactoryCenter as ARPlayableCharacterFactoryCenter).TryLoadPrefabsOnSceneLoad(levelID);
    }

    public void LoadDemoCharacterAsync(int characterID)
    {
        m_demoCharactersInfos.LoadAsync(characterID);
    }

    public void PreloadGroupObjectResources(int groupObjectID, int variant)
    {
        (m_groupObjectsFactoryCenter as ARGroupObjectFactoryCenter).PreloadGroupObjectResources(groupObjectID, variant);
    }

    public void LoadGroupObjectResources(int groupObjectID, int variant)
    {
        (m_groupObjectsFactoryCenter as ARGroupObjectFactoryCenter).LoadGroupObjectResources(groupObjectID, variant);
    }

    /// <summary>
    /// Requires m_levelElementsFactoryCenter to be an ARLevelElementsFactoryCenter. Init calls this
    /// only for game scenes.
    /// </summary>
    public void PreloadPaintSprites()
    {
        (m_levelElementsFactoryCenter as ARLevelElementsFactoryCenter).PreloadPaintSprites();
    }

    #endregion Public API
}
