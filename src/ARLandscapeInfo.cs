/*
 * Per-landscape configuration that extends the base landscape info with allowed group objects,
 * waterfall ids, an optional gameplay-specific info object and respawn raycast offsets. Preloading
 * is a coroutine: it waits for the base preload, then preloads character configs for a special
 * skin, the gameplay info and each group object, yielding frames between steps.
 * LoadLandscapeResources loads group objects synchronously after the base load. Most getters read
 * the gameplay info and fall back to a fixed default when none is assigned. Material getters index
 * into the inherited per-object-type material table.
 */
using UnityEngine;
using System.Collections;

public class ARLandscapeInfo : RELandscapeInfo
{
    #region TYPES
    /// <summary>
    /// Pairs a group object id with its variant; both values always travel together to the preload,
    /// load and random-pick calls.
    /// </summary>
    [System.Serializable]
    public class GroupObjectInfo
    {
        public int m_groupObjectID;
        public int m_variant;
    }

    /// <summary>
    /// Effect, animation and sound ids for waterfalls; the two sound ids default to -1. Only the
    /// splash sound, sound and splash effect ids are read by the getters here.
    /// </summary>
    [System.Serializable]
    public class WaterfallInfo
    {
        public int m_waterfallFxID;
        public int m_waterfallDeathFxID;
        public int m_waterfallAnimDeathID;
        public int m_waterfallSplashFXID;

        [AudioClipResourceName]
        public int m_waterfallSoundID = -1;
        public int m_waterfallSplashSoundID = -1;
    }
    #endregion
    #region FIELDS

    [Header("Group Objects")]
    public GroupObjectInfo[] m_allowedGroupObjects;

    [Header("Waterfalls")]
    public WaterfallInfo m_waterfallInfos;

    [Header("Gameplay Specific")]
    public ARILandscapeGameplayInfo m_specificGameplayInfo;

    [Header("Resurrection raycast")]
    public float m_defaultRebornRaycastOffset = 5;  //base raycast offset
    public float m_fallRebornRaycastOffset = 50f;   // offset used when the player is falling
    #endregion
    #region MONOBEHAVIOUR

    /// <summary>
    /// Runs the shared base cleanup, then empties the group object array and drops the references
    /// so nothing stays reachable after destruction.
    /// </summary>
    void OnDestroy()
    {
        OnDestroyCommon();

        if(m_allowedGroupObjects != null)
        {
            System.Array.Clear(m_allowedGroupObjects, 0, m_allowedGroupObjects.Length);
            m_allowedGroupObjects = null;
        }

        m_waterfallInfos = null;
        m_specificGameplayInfo = null;
    }

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// The base preload runs through the caller's StartCoroutine and is awaited fully, so the
    /// caller must be an active MonoBehaviour. One extra frame passes before the AR-specific steps
    /// begin.
    /// </summary>
    public override IEnumerator PreloadResourcesForLandscape(MonoBehaviour caller, float delay)
    {
        yield return caller.StartCoroutine(base.PreloadResourcesForLandscape(caller, delay));
        yield return null;

        // The shared resources manager is treated as the AR subclass here; the special-skin step
        // below preloads configs only for skin ids of 0 or more.
        ARResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;

        //characters
        if(m_specialSkinID > -1)
        {
            (resourcesManager.m_charactersFactoryCenter as ARPlayableCharacterFactoryCenter).PreloadConfigsForAllFactories(m_specialSkinID);
            yield return null;
        }

        //specific gameplay info
        if (m_specificGameplayInfo != null)
        {
            m_specificGameplayInfo.PreloadResources();
            yield return null;
        }
        
        // Walks the group objects from last to first and yields before each one, so N entries add
        // N frames. Unlike GetRandomGroupObjectInfo, this loop expects the array to be non-null.
        for (int i = m_allowedGroupObjects.Length - 1; i > -1; i--)
        {
            yield return null;
            resourcesManager.PreloadGroupObjectResources(m_allowedGroupObjects[i].m_groupObjectID,
                m_allowedGroupObjects[i].m_variant);
        }
    }
    //------------------------------------------------------------//
    public void LoadBaseLandscapeResources()
    {
        // Runs only the base loading and skips the group object loading that the override below
        // adds.
        base.LoadLandscapeResources();
    }
    //------------------------------------------------------------//
    public override void LoadLandscapeResources()
    {
        base.LoadLandscapeResources();

        ARResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;
        // Loads every allowed group object in the same call, with no yielding, after the base
        // resources are loaded.
        for (int i = m_allowedGroupObjects.Length - 1; i > -1; i--)
        {
            resourcesManager.LoadGroupObjectResources(m_allowedGroupObjects[i].m_groupObjectID,
                m_allowedGroupObjects[i].m_variant);
        }
    }
    //------------------------------------------------------------//
    public int GetPaintID()
    {
        // Each gameplay getter in this class follows the same pattern: it returns the gameplay
        // info's value or a fallback when no info is assigned. Here the fallback is -1.
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_cavePaintID;
        }

        return -1;   
    }
    //------------------------------------------------------------//
    public ARInGameManager.GameplayTypes GetGameplayType()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_gameplayType;
        }

        // With no gameplay info the landscape counts as NORMAL gameplay.
        return ARInGameManager.GameplayTypes.NORMAL;
    }
    //------------------------------------------------------------//
    public int GetViewID()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_viewID;
        }

        // View id 0 is the fallback.
        return 0;

    }
    //------------------------------------------------------------//
    public float GetDeathDistance()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_deathDistanceToCamera;
        }

        // -1 is returned as the death distance when no gameplay info is set.
        return -1;
    }
    //------------------------------------------------------------//
    public bool DisplayGameplayChangePanelWithCameraDetection()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_displayGameplayChangePanelWithCameraDetection;
        }

        // Defaults to true, so the panel relies on camera detection unless the gameplay info turns
        // it off.
        return true;

    }
    //------------------------------------------------------------//
    public int GetWaterfallMainMaterialID()
    {
        // The BLOCK_PARTS slot holds the waterfall materials; the first one is the main material.
        return m_materialsPerObjectType[(int)ARLevelMaterialsManager.MaterialsObjectTypesIdx.BLOCK_PARTS].m_materialsToUse[0];
    }
    //------------------------------------------------------------//
    public int GetWaterfallSplashSoundID()
    {
        // These waterfall getters read m_waterfallInfos without a null check, so they expect it to
        // be assigned. OnDestroy sets it to null.
        return m_waterfallInfos.m_waterfallSplashSoundID;
    }
    //------------------------------------------------------------//
    public int GetWaterfallSoundID()
    {
        return m_waterfallInfos.m_waterfallSoundID;
    }
    //------------------------------------------------------------//
    public int GetWaterfallSplashID()
    {
        return m_waterfallInfos.m_waterfallSplashFXID;
    }
    //------------------------------------------------------------//
    public int GetGroundMaterialID(int materialType)
    {
        // GROUND_BLOCKS holds ground materials, indexed directly by materialType, which must be within
        // the configured list.
        return m_materialsPerObjectType[(int)ARLevelMaterialsManager.MaterialsObjectTypesIdx.GROUND_BLOCKS].m_materialsToUse[materialType];
    }
    //------------------------------------------------------------//
    public int GetBottomPlaneMaterialID()
    {
        // Bottom planes read entry 5 of the DECORATION_BLOCK slot.
        return m_materialsPerObjectType[(int)ARLevelMaterialsManager.MaterialsObjectTypesIdx.DECORATION_BLOCK].m_materialsToUse[5];
    }
    //------------------------------------------------------------//
    public GroupObjectInfo GetRandomGroupObjectInfo()
    {
        // Returns null for a null or empty array. Otherwise it picks one entry uniformly: the
        // integer Random.Range excludes the upper bound, so a length of 3 gives an index of 0, 1
        // or 2.
        if(m_allowedGroupObjects == null || m_allowedGroupObjects.Length == 0)
        {
            return null;
        }
        return m_allowedGroupObjects[UnityEngine.Random.Range(0, m_allowedGroupObjects.Length)];
    }

    //------------------------------------------------------------//
    public float GetCharactersSpeedCoef()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_charactersSpeedCoef;
        }

        // A coefficient of 1 leaves character speed unchanged.
        return 1f;
    }
    //------------------------------------------------------------//
    public float GetCharactersMaxSpeed()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_maxSpeed;
        }

        // -1 is the fallback for max speed when no gameplay info is set.
        return -1;
    }
    //------------------------------------------------------------//
    public float GetSlownDownCoef()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_slowDownCoef;
        }

        // 0 is the slow-down coefficient fallback.
        return 0;
    }
    //------------------------------------------------------------//
    public float GetSlownDownDuration()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_slowDownDuration;
        }

        // 0 is the slow-down duration fallback.
        return 0;
    }
    //------------------------------------------------------------//
    public bool IsStartingJumperInvisible()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_isStartingJumperInvisible;
        }

        return false;
    }
    //------------------------------------------------------------//
    public bool IsEndingJumperInvisible()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_isEndingJumperInvisible;
        }

        return false;
    }
    //------------------------------------------------------------//
    public bool RaycastToComputeJumperJump()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_useRaycastToComputeJumperJump;
        }

        // Defaults to true, so jumper jumps use a raycast unless the gameplay info disables it.
        return true;
    }
    //------------------------------------------------------------//
    public float GetObstaclesAnimatorSpeed(float charactersSpeed)
    {
        if (m_specificGameplayInfo != null)
        {
            // The gameplay info derives the animator speed from the given character speed.
            return m_specificGameplayInfo.GetObstaclesAnimatorSpeed(charactersSpeed);
        }

        // Without gameplay info, obstacle animators run at normal speed whatever the character
        // speed.
        return 1f;
    }
    //------------------------------------------------------------//
    public float GetScoreMultiplier()
    {
        if (m_specificGameplayInfo != null)
        {
            return m_specificGameplayInfo.m_scoreMultiplier;
        }

        // A multiplier of 1 leaves scores unchanged.
        return 1f;
    }

    public bool HasBottomPlanes()
    {
        // Reports bottom planes only when exactly four decoration layers are configured; 3 or 5
        // layers return false.
        return m_decorationLayers.Length == 4;
    }
    #endregion
}
