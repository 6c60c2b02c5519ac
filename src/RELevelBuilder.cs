using UnityEngine;

/// <summary>
/// Base class of all rayman racers level builder.
/// Specifies how to add block to the level.
/// </summary>
public class RELevelBuilder : Singleton<RELevelBuilder>
{
    #region Members

    /// <summary>
    /// Time of last built block.
    /// </summary>
    protected float m_lastActivationTime = 0f;

    /// <summary>
    /// All active/built blocks.
    /// </summary>
    protected FixedSizeArray<REGroundBlock> m_activeBlocks;

    /// <summary>
    /// Is the level builder using decoration layers that move in relation to the player ?
    /// </summary>
    protected bool m_useMovingDecorationLayers;

    /// <summary>
    /// Transform of the last ground block added; GetObstaclesSpawnInfo and
    /// GetCollectiblePathsLocalPosition hand it out with the spawn info of m_lastLevelBlockUsed, so
    /// both must describe the same block.
    /// </summary>
    protected Transform m_lastGroundBlockAddedTransform;

    /// <summary>
    /// Last added building block.
    /// </summary>
    protected RELevelBlockInfo m_lastLevelBlockUsed;

    /// <summary>
    /// Y axis of the first block.
    /// </summary>
    public float m_firstBlockY;

    /// <summary>
    /// Current level endX.
    /// </summary>
    protected float m_currentX;

    /// <summary>
    /// Current level endY.
    /// </summary>
    protected float m_currentY;

    /// <summary>
    /// Level config. Keep information about all possible tiles for each landscape.
    /// </summary>
    protected RELevelConfig m_levelConfig;

    /// <summary>
    /// reference to blocks pool manager : handle block activation / deactivation.
    /// </summary>
    protected RELevelBlocksPoolsManager m_blockPoolsManager;

    /// <summary>
    /// Reference to material manager to get sprites/materials and put decorations blocks object below the ground.
    /// </summary>
    protected RELevelMaterialsManager m_levelMaterialsManager;

    /// <summary>
    /// Manager used to trigger 2D FX.
    /// </summary>
    protected RECameraFXManager m_cameraFxManager;

    #region Decoration blocks

    /// <summary>
    /// Decoration layer that can be configure through editor.
    /// </summary>
    [System.Serializable]
    public class DecorationLayers
    {
        #region Members

        /// <summary>
        /// Is the layer enable/activate.
        /// </summary>
        [System.NonSerialized]
        public bool m_isEnabled = true;

        /// <summary>
        /// Minimum graphic quality level to display the layer. Useful to disabled some layer in menu environment if quality is too low.
        /// </summary>
        public int m_minQualityToDisplay;

        #region Activation/Deactivation

        /// <summary>
        /// Distance in front of the reference position to activate this layer blocks.
        /// </summary>
        [Header("Activation/Deactivation")]
        public float m_activationDistance;

        /// <summary>
        /// Distance behind reference position to deactivate this layer blocks.
        /// </summary>
        public float m_deactivationDistance;

        /// <summary>
        /// Max number of blocks that can be activated at the same time on this layer.
        /// </summary>
        public int m_maxActiveBlocks = 5;

        /// <summary>
        /// Are decorations blocks used ?
        /// </summary>
        [System.NonSerialized]
        public bool m_tryAddBlocks = true;

        #endregion

        #region Spawn location

        /// <summary>
        /// Origin X of the first block.
        /// </summary>
        [Header("Spawn location")]
        public float m_firstBlockX;

        /// <summary>
        /// Position of the layer block on the depth axis (Z axis).
        /// </summary>
        public float m_depth;

        /// <summary>
        /// Do we use a random height for the level layer (on y axis only).
        /// </summary>
        public bool m_useRandomHeight;

        /// <summary>
        /// Random height parameters.
        /// </summary>
        public Vector2 m_heightRange; //!\ Local position

        /// <summary>
        /// The position on the x axis of the next block to spawn for this layer.
        /// </summary>
        [System.NonSerialized]
        public float m_currentX;

        #endregion

        #region Moving

        /// <summary>
        /// Is this layer static or moving (in relation with the player progression and level speed).
        /// </summary>
        [Header("Moving")]
        public bool m_isMoving;
        /// <summary>
        /// Min and max value of the speed of this layer.
        /// </summary>
        public Vector2 m_speedRange;

        #endregion

        #region Rendering

        /// <summary>
        /// Is this decoration block supposed to be a billboard.
        /// </summary>
        [Header("Rendering")]
        public bool m_isBillboarded;

        #endregion

        #region Level data

        /// <summary>
        /// Set of blocks info compatible with the current landscape.
        /// </summary>
        [System.NonSerialized]
        public FixedSizeArray<REDecorationBlock> m_decorationBlocks;

        /// <summary>
        /// Last decoration block transform created.
        /// </summary>
        [System.NonSerialized]
        public Transform m_lastDecorationBlockAddedTransform;

        /// <summary>
        /// Used for spawning level specific decoration objects.
        /// </summary>
        [System.NonSerialized]
        public REDecorationBlockInfo m_lastDecorationInfoUsed;

        #endregion

        #endregion

        #region API

        public void Init()
        {
            // Resets the layer's spawn cursor so a rebuilt level starts placing this layer's
            // blocks from the configured origin again.
            m_currentX = m_firstBlockX;
            // Clear is called on m_decorationBlocks without a null check, so the array must be
            // created before Init is first called.
            m_decorationBlocks.Clear();
        }
        #endregion
    }

    /// <summary>
    /// All decoration layers active in the level.
    /// </summary>
    [Space(5f)]
    [Header("Layers")]
    [SerializeField]
    protected DecorationLayers[] m_decorationLayers = null;
    #endregion

    #region Landscapes

    /// <summary>
    /// Current landscape.
    /// </summary>
    [Header("Landscapes")]
    protected RELandscapeInfo m_currentLandscape = null;

    /// <summary>
    /// X position when landscape for the current landscape is supposed to end.
    /// </summary>
    protected float m_nextLanscapeChange;

    /// <summary>
    /// Distance covered since the begining of an interlandscape transition.
    /// </summary>
    protected float m_currentTransitionDistance;

    /// <summary>
    /// Are we in a min/max transition distance ?
    /// </summary>
    protected bool m_isInLanscapeTransition;

    /// <summary>
    /// Last landscape used/built.
    /// </summary>
    protected int m_lastLandscapeIdx;

    /// <summary>
    /// ID of the landscape to use next.
    /// </summary>
    protected int m_nextLandscapeID;

    /// <summary>
    /// Index of the landscape to use next.
    /// </summary>
    protected int m_nextLandscapeIdx;

    /// <summary>
    /// Is the trigger to clean all decoration blockes aleardy sent ?
    /// </summary>
    protected bool m_wasBackgroundCleaned;

    /// <summary>
    /// To get the distance covered in the transition we still have to sync landscapes' decoration blocks.
    /// </summary>
    protected float m_lastTransitionLandscapeStartingX;

    /// <summary>
    /// When changing landscape we wait for the next landscape decorations to be loaded to activate them all at once and launch the transition.
    /// </summary>
    protected bool m_stopBlockActivation;
    #endregion

    #region Triggers

    /// <summary>
    /// Landscape change triggers currently placed, oldest first; when the pool runs dry, index 0 is
    /// taken back and reused by SpawnChangeLandscapeTrigger.
    /// </summary>
    protected FixedSizeArray<RELandscapeChangeTrigger2D> m_changeLandscapeTriggers;
    #endregion

    #region Difficulty

    /// <summary>
    /// Ring buffer of the last m_storedLandscapesCnt landscapes with their start and end X, written
    /// by OnLandscapeChosen and read by GetLandcapeByPosition. An m_endX below zero means the
    /// landscape's end is not yet known.
    /// </summary>
    [System.NonSerialized]
    protected ActiveLandscapeInfo[] m_activeLandscapes;

    /// <summary>
    /// Last active landscape index (in m_activeLandscapes)
    /// </summary>
    [System.NonSerialized]
    protected int m_lastActiveLandscapeIdx;

    /// <summary>
    /// Max range of numbers to use to pick level of difficulty randomly.
    /// </summary>
    [SerializeField]
    [Header("Difficulty")]
    protected int m_maxDifficultyVariance = 15;

    /// <summary>
    /// Min range of numbers to use to pick level of difficulty randomly.
    /// </summary>
    [SerializeField]
    protected int m_minDifficultyVariance = -10;

    /// <summary>
    /// Current difficulty (chosen randomly at first).
    /// </summary>
    protected int m_currentDifficulty;

    #endregion

    #region Interblock Space

    /// <summary>
    /// Should we use the additional space between block system ?
    /// </summary>
    [SerializeField]
    [Header("Interblock space")]
    protected bool m_useAdditionalInterblockSpace;

    /// <summary>
    /// Animation curve to select the additional to apply (depending on the difficulty) between two successive blocks.
    /// </summary>
    [SerializeField]
    protected AnimationCurve m_additionalInterblockSpaceCurve;

    /// <summary>
    /// The min of the additional space between two successive blocks.
    /// </summary>
    [SerializeField]
    protected float m_minSpace;

    /// <summary>
    /// The max of the additional space between two successive blocks.
    /// </summary>
    [SerializeField]
    protected float m_maxSpace;

    /// <summary>
    /// The additional space that will be applied next time we spawn block.
    /// </summary>
    protected float m_currentSpaceBetweenBlocks;

    #endregion

    #region no repetition check

    /// <summary>
    /// Last block selected.
    /// </summary>
    protected RELevelBlockInfo m_lastBlockSelected;

    /// <summary>
    /// Id of last block selected in memory.
    /// </summary>
    protected int m_lastBlockSelectedId = -1;

    #endregion

    #region Tutorials

    /// <summary>
    /// Tutorial triggers whose isPending flag is reset to false by InitLevelBuilder.
    /// </summary>
    [Header("Tutorials")]
    [SerializeField]
    protected bool m_showTutorials = false;
    [SerializeField]
    protected RETutorialTriggerInfo[] m_tutorialsToTrigger = null;
    [SerializeField]
    protected int m_holesTutoIdx;

    #endregion

    #region Activation/Deactivation

    /// <summary>
    /// Distance in front of the reference position before to activate a block.
    /// </summary>
    [Header("Activation/Deactivation")]
    public float m_activationDistance = 20f;

    /// <summary>
    /// Distance behind the reference position before to deactivate a block.
    /// </summary>
    public float m_deactivationDistance = 20f;

    /// <summary>
    /// Maximum number of blocks that can be activated at the same time.
    /// </summary>
    public int m_activePartsCount = 20;

    /// <summary>
    /// Minimum time to wait between the addition of two blocks.
    /// </summary>
    [SerializeField]
    protected float m_timeBetweenActivations = 1f;

    #endregion

    #region Spawn location

    /// <summary>
    /// Used as starting X when building the first block.
    /// </summary>
    [Header("Spawn location")]
    public float m_firstBlockX = -10f;

    /// <summary>
    /// Distance covered by player in a single landscape before spawning a transition and than changing landscape.
    /// </summary>
    public float m_landscapeChangeDistance = 2000f;

    /// <summary>
    /// Amiunt of distance to cover if a transition block is selected to complete (without another transition block selection);
    /// </summary>
    public float m_minTransitionDistance = 200f;

    /// <summary>
    /// Distance between the end of a block and the position where a landscape change trigger is spawned.
    /// </summary>
    [SerializeField]
    private float m_changeTriggerOffset = 10f;

    /// <summary>
    /// Max number of landscapes to store in memory (depends on hardware specs)
    /// </summary>
    [SerializeField]
    protected int m_storedLandscapesCnt = 3;

    #endregion

    #endregion

    #region MonoBehaviour

    #region Callbacks

    /// <summary>
    /// OnDisable.
    /// </summary>
    public void OnDisable()
    {
        // Unsubscribing here pairs with the subscription in OnEnable, so a disabled builder
        // receives no difficulty changes and the static event holds no handler for it.
        REDifficultyManager.OnDifficultyChanged -= ChangeDifficulty;
    }

    /// <summary>
    /// OnEnable.
    /// </summary>
    public void OnEnable()
    {
        REDifficultyManager.OnDifficultyChanged += ChangeDifficulty;
    }

    #endregion

    #region Calls

    /// <summary>
    /// Initialize level builder.
    /// </summary>
    public virtual void InitLevelBuilder()
    {
        // Registers this instance as the singleton only when none exists yet, so an existing
        // instance is never replaced.
        if (s_instance == null)
            s_instance = this;

        // Difficulty starts at zero until REDifficultyManager raises OnDifficultyChanged.
        m_currentDifficulty = 0;

        // Initialize space between blocks if needed.
        if (m_useAdditionalInterblockSpace)
            m_currentSpaceBetweenBlocks = m_minSpace;

        // Last block spawned.
        m_lastBlockSelected = null;

        // Clears the pending flag of every tutorial so that none carries over from a previous run.
        if (m_tutorialsToTrigger != null)
        {
            // Iterating backwards changes nothing here; every element is visited once.
            for (int i = m_tutorialsToTrigger.Length - 1; i > -1; --i)
                m_tutorialsToTrigger[i].isPending = false;
        }

        // Initialize list of active landscapes.
        if (m_activeLandscapes == null)
            m_activeLandscapes = new ActiveLandscapeInfo[m_storedLandscapesCnt];
        else
            System.Array.Clear(m_activeLandscapes, 0, m_storedLandscapesCnt);
    }

    #region Destroy

    /// <summary>
    /// OnDestroy.
    /// </summary>
    void OnDestroy()
    {
        OnDestroyCommon();
    }

    /// <summary>
    /// OnDestroy.
    /// </summary>
    protected void OnDestroyCommon()
    {
        m_currentLandscape = null;

        if (m_activeBlocks != null)
        {
            m_activeBlocks.Clear();
            m_activeBlocks = null;
        }

        if (m_decorationLayers != null)
        {
            // The array elements are cleared before the array reference is dropped, so the
            // serialized layers no longer reference their block arrays or transforms.
            System.Array.Clear(m_decorationLayers, 0, m_decorationLayers.Length);
            m_decorationLayers = null;
        }

        m_blockPoolsManager = null;
        m_lastGroundBlockAddedTransform = null;

        m_levelMaterialsManager = null;
        m_cameraFxManager = null;

        if (m_changeLandscapeTriggers != null)
        {
            m_changeLandscapeTriggers.Clear();
            m_changeLandscapeTriggers = null;
        }

        m_levelConfig = null;

        // Interblock space
        m_additionalInterblockSpaceCurve = null;

        // Tuto
        if (m_tutorialsToTrigger != null)
        {
            System.Array.Clear(m_tutorialsToTrigger, 0, m_tutorialsToTrigger.Length);
            m_tutorialsToTrigger = null;
        }

        // Difficulty
        if (m_activeLandscapes != null)
        {
            System.Array.Clear(m_activeLandscapes, 0, m_storedLandscapesCnt);
            m_activeLandscapes = null;
        }

        // Stops any coroutine this component still runs before its references, now null, could be
        // used by it.
        StopAllCoroutines();
    }

    #endregion

    #endregion

    #endregion

    #region API

    #region obstacles, paths

    /// <summary>
    /// Used to get the obstacleinfo ids with the local position of the last built block.
    /// Used to build obstacles for the level.
    /// </summary>
    /// <param name="blockTransform">Local position of this block transform provided to know where to spawn obstacles.</param>
    /// <returns>Array of ids with attached local position.</returns>
    public REBlockElementSpawnInfo[] GetObstaclesSpawnInfo(out Transform blockTransform)
    {
        blockTransform = m_lastGroundBlockAddedTransform;
        // m_lastLevelBlockUsed must already be set, i.e. at least one block has been built;
        // otherwise this throws.
        return m_lastLevelBlockUsed.m_obstaclesSpawnInfo;
    }

    /// <summary>
    /// Used to get the paths info ids with the local positions of the last built block.
    /// Used to build paths for the level.
    /// </summary>
    /// <returns>Array of paths info ids with attached local position.</returns>
    public RECollectiblePathSpawnInfo[] GetCollectiblePathsLocalPosition(out Transform blockTransform)
    {
        blockTransform = m_lastGroundBlockAddedTransform;
        return m_lastLevelBlockUsed.m_collectiblePathsSpawnInfo;
    }

    /// <summary>
    /// Called to get paths preferred type for the last built block.
    /// </summary>
    /// <returns>Path's preferder type or -1 for none.</returns>
    public int GetPathPreferredType()
    {
        // A block may have no preferred path types, either as a null array or an empty one; both
        // cases give -1.
        if (m_lastLevelBlockUsed.m_pathsPreferredType != null)
        {
            int linkedTypesCnt = m_lastLevelBlockUsed.m_pathsPreferredType.Length;

            if (linkedTypesCnt > 0)
            {
                // Random.Range with int bounds excludes the maximum, so the index is always valid.
                // For example, with 3 types it returns 0, 1 or 2.
                int random = Random.Range(0, linkedTypesCnt);
                return m_lastLevelBlockUsed.m_pathsPreferredType[random];
            }
        }

        return -1;
    }

    #endregion

    #region Decoration blocks

    /// <summary>
    /// Build a decoration block items for a given layer. Depending on the info (info of the decoration block prefab and not just the item count for now).
    /// </summary>
    /// <param name="info">Description of the decoration block. Tells how many items can be spawned and where on the prefab (local position).</param>
    /// <param name="block">Decoration block created. It will link created items.</param>
    protected void SpawnDecorationItems(REDecorationBlockInfo info, REDecorationBlock block)
    {
        REPoolsManager rePoolManager = Singleton<REPoolsManager>.Instance;

        // Item ids are drawn from 0 to itemsCnt - 1. The requested id may be in use, so a fallback
        // follows.
        int itemsCnt = rePoolManager.GetDecorationItemsCnt();
        int itemId;
        for (int i = 0; i < info.m_decorationsItemsLocalPositions.Length; ++i)
        {
            // Get random item.
            itemId = UnityEngine.Random.Range(0, itemsCnt);

            // Spawn a free item.
            REDecorationItem item = rePoolManager.GetDecorationItem(itemId);

            // If the item requested is not available try to find an available one anyway.
            if (item == null)
            {
                // Falls back to whichever pooled item has the most free instances, so decorations
                // still appear when the random choice is exhausted.
                item = rePoolManager.GetMostAvailableDecorationItem();
            }
            // Init item transform and link it to the block.
            if (item != null)
            {
                item.Init(block.transform.TransformPoint(info.m_decorationsItemsLocalPositions[i]), true);
                block.AddDecorationItem(item);
            }
            // Stop incrementing item cnt if no more items were available.
            else
                break;
        }
    }

    /// <summary>
    /// Build a decoration block items for a given layer. Depending on the info (info of the decoration block prefab and not just the item count for now).
    /// </summary>
    /// <param name="info">Description of the decoration block. Tells how many items can be spawned and where on the prefab (local position).</param>
    /// <param name="block">Decoration block created. It will link created items.</param>
    protected void SpawnDecorationSprite(REDecorationBlockInfo info, REDecorationBlock block, float decoDeactivationDistance = float.MinValue)
    {
        REPoolsManager rePoolManager = Singleton<REPoolsManager>.Instance;
        int itemsCnt = rePoolManager.GetDecorationSpritesCnt();
        for (int i = 0, positionsCnt = info.m_decorationsItemsLocalPositions.Length; i < positionsCnt; ++i)
        {
            // Get random sprite ID.
            int spriteId = this.m_currentLandscape.GetRandomDecorationSpriteID();

            // No sprite available for this theme or invalid sprite id.
            if (spriteId < 0)
                return;

            Vector3 worldPosition = block.transform.TransformPoint(info.m_decorationsItemsLocalPositions[i]);

            // Positions already behind the deactivation X are skipped, because they would be
            // recycled at once. The default float.MinValue keeps every position.
            if (worldPosition.x < decoDeactivationDistance)
                continue;

            // Spawn a free item.
            REDecorationSprite item = rePoolManager.GetDecorationSprite(Random.Range(0, itemsCnt));

            // If the item requested is not available try to find an available one anyway.
            if (item == null)
                item = rePoolManager.GetMostAvailableDecorationSprite();

            // Init item transform and link it to the block.
            if (item != null)
            {
                // Only the first linked sprite of the holder is used.
                item.ChangeSprite(Singleton<REResourcesManager>.Instance.m_spriteHoldersResourcesInfo.GetSprite(spriteId).m_linkedSprites[0]);
                item.Init(worldPosition, true);
                block.AddDecorationSprite(item);
            }
            // Stop incrementing item cnt if no more items were available.
            else
                break;
        }
    }

    #endregion

    #region Landscape Management

    /// <summary>
    /// This functions keeps track of the positions of the last landscape that were used (starting and ending positions).
    /// </summary>
    /// <param name="startX">Starting X position for the given landscape.</param>
    /// <param name="landcape">Landscape info to track.</param>
    public void OnLandscapeChosen(float startX, RELandscapeInfo landcape)
    {
        if (m_activeLandscapes != null)
        {
            // Advances the ring-buffer cursor first, so the newest landscape overwrites the
            // oldest. For example, with 3 slots and a cursor at 2, the new entry goes to slot 0.
            m_lastActiveLandscapeIdx = (m_lastActiveLandscapeIdx + 1) % m_storedLandscapesCnt;
            // The end X is stored as -1 until OnLansdcapeEndConfirmed supplies it.
            m_activeLandscapes[m_lastActiveLandscapeIdx] = new ActiveLandscapeInfo(startX, -1f, landcape);
        }
    }

    /// <summary>
    /// Called when ending X position of a landscape is confirmed.
    /// </summary>
    /// <param name="endX">End position of the landscape.</param>
    /// <param name="landscapeInfo">Landscape info.</param>
    public void OnLansdcapeEndConfirmed(float endX, RELandscapeInfo landscapeInfo)
    {
        if (m_activeLandscapes != null)
        {
            // Scans every slot once, starting at the newest, and wraps with the modulo. The first
            // match with this landscape and no end yet is closed, so a landscape stored twice only
            // has its open entry changed.
            for (int i = m_lastActiveLandscapeIdx; i < m_lastActiveLandscapeIdx + m_storedLandscapesCnt; ++i)
            {
                if (m_activeLandscapes[i % m_storedLandscapesCnt].m_landscape == landscapeInfo && m_activeLandscapes[i % m_storedLandscapesCnt].m_endX < 0f)
                {
                    m_activeLandscapes[i % m_storedLandscapesCnt].SetEndX(endX);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Get the landscape info given a position.
    /// </summary>
    /// <param name="positionX">Position on x axis from which we want to know the landscape info.</param>
    /// <returns>Landscape info at this point.</returns>
    public RELandscapeInfo GetLandcapeByPosition(float positionX)
    {
        // Slots are checked in storage order, not by age, so where ranges overlap the lowest
        // matching slot wins. Empty slots (null landscape) are skipped. m_activeLandscapes must
        // have been allocated by InitLevelBuilder.
        for (int i = 0; i < m_storedLandscapesCnt; ++i)
        {
            if (m_activeLandscapes[i].m_landscape != null && positionX >= m_activeLandscapes[i].m_startX)
            {
                // If endX is < 0 then the landscape was never changed after that.
                if (positionX <= m_activeLandscapes[i].m_endX || m_activeLandscapes[i].m_endX < 0f)
                    return m_activeLandscapes[i].m_landscape;
            }
        }
        return null;
    }

    #endregion

    #region triggers

    /// <summary>
    /// Got the sphere trigger used to known when we need to change landscape. The trigger try to go come from the pool (even if it does not exist it try to find it in the shared pool).
    /// If the trigger is not available in pool a trigger spawned in the set of sphere trigger spawned for this landscape change will be returned (it is possible it is still active).
    /// </summary>
    /// <param name="positionX">X position of the trigger in world position.</param>
    /// <param name="positionY">Y position of the trigger in world position.</param>
    /// <param name="newLandscape">New landscape to launch when triggered.</param>
    /// <param name="triggerOffset">Local position of the trigger relative to its parent.</param>
    protected void SpawnChangeLandscapeTrigger(float positionX, float positionY, RELandscapeInfo newLandscape, Vector3 triggerOffset)
    {
        // Trigger trying to get from the pool.
        RELandscapeChangeTrigger2D trigger = Singleton<REPoolsManager>.Instance.GetLanscapeChangeTrigger();

        // Reuses the oldest placed trigger when the pool is empty, and takes it out of the list so
        // it is not added twice. If the pool is empty and the list is empty too, trigger stays
        // null and Init below throws.
        if (trigger == null && m_changeLandscapeTriggers.Count != 0)
        {
            // Get first trigger spawned of this category as a backup if no more triggers are available.
            trigger = m_changeLandscapeTriggers.Get(0);
            m_changeLandscapeTriggers.RemoveWithShifting(0);
        }

        // Compensate the X position offset in the middle of a transition.
        if (!m_isInLanscapeTransition)
            positionX += m_changeTriggerOffset;
        else if (m_useAdditionalInterblockSpace)
            positionX += m_currentSpaceBetweenBlocks;

        trigger.Init(Vector3.right * positionX + Vector3.up * positionY + triggerOffset, newLandscape);
        // The trigger is tracked so it can be reclaimed later as a backup.
        m_changeLandscapeTriggers.Add(trigger);
    }

    #endregion

    #region Access

    #region landscape

    /// <summary>
    /// Get current collectible fake level set.
    /// Each set of collectibles (enabled or not) can be associated to various levels. For now we match the collectible collum ID with the fake level match point.
    /// </summary>
    /// <returns>The collectible set enabled.</returns>
    public int GetCurrentLandscapeCollectiblePartType()
    {
        return m_currentLandscape.m_collectiblePartType;
    }

    /// <summary>
    /// Checks if a change must be added make my run "crazier" with paths.
    /// </summary>
    /// <returns> True if the path part FX of the current landscape must be changed. </returns>
    public bool MustChangeCurrentLandscapePathPartFx()
    {
        return m_currentLandscape.m_changePathPartFX;
    }

    /// <summary>
    /// Gets what is the path color of the current landscape to edit the fx.
    /// </summary>
    /// <returns> The FX color </returns>
    public Color GetCurrentLandscapePathPartFxColor()
    {
        return m_currentLandscape.m_parthPartFxColor;
    }

    /// <summary>
    /// Get ID of current landscape.
    /// </summary>
    public int GetCurrentLandscapeID()
    {
        return m_currentLandscape.m_landscapeID;
    }

    /// <summary>
    /// Get info about current landscape.
    /// </summary>
    public RELandscapeInfo GetCurrentLandscapeInfo()
    {
        return m_currentLandscape;
    }

    /// <summary>
    /// Get the SFX ID for a ground block part type.
    /// </summary>
    /// <param name="partType">Type of part we want to play a custom sound for.</param>
    /// <returns>Matching FMOD sound ID for the given part type.</returns>
    public virtual int GetCurrentGroundBlockPartSFxID(int partType)
    {
        return 0;
    }

    /// <summary>
    /// Get the sound ID for a ground block part type.
    /// </summary>
    /// <param name="partType">Type of part we want to play a custom sound for.</param>
    /// <returns>Matching FMOD sound ID for the given part type.</returns>
    public virtual int GetCurrentGroundBlockPartSoundId(int partType)
    {
        return 0;
    }

    #endregion

    #region Interblock space

    /// <summary>
    /// Change used difficulty.
    /// </summary>
    /// <param name="newDifficulty">New difficulty.</param>
    /// <param name="maxDifficulty">Max possible difficulty.</param>
    /// <param name="difficultyMultiplier">Multiplier for bonus mode speed.</param>
    public void ChangeDifficulty(int newDifficulty, int maxDifficulty, float difficultyMultiplier)
    {
        m_currentDifficulty = newDifficulty;

        // Change space between blocks.
        if (m_useAdditionalInterblockSpace)
            m_currentSpaceBetweenBlocks = ((m_additionalInterblockSpaceCurve.Evaluate((float)newDifficulty / (float)maxDifficulty)) * (m_maxSpace - m_minSpace) + m_minSpace) * difficultyMultiplier;
    }

    #endregion

    public float GetCurrentY()
    {
        return m_currentY;
    }

    public REGroundBlock GetGroundBlockAtPosition(float positionX)
    {
        // Returns the most recently stored block containing the position. Both ends count, so at a
        // shared edge the later block wins.
        for (int i = m_activeBlocks.Count - 1; i > -1; --i)
        {
            if (positionX >= m_activeBlocks[i].m_worldPosition.x && positionX <= m_activeBlocks[i].m_worldPosition.x + m_activeBlocks[i].m_width)
                return m_activeBlocks[i];
        }

        return null;
    }

    public REGroundBlock GetGroundBlockEndClosestToPosition(float positionX)
    {
        int closestIdx = -1;
        // closestDistance starts negative to mean "none found yet"; the "< 0" test accepts the
        // first candidate.
        float closestDistance = float.MinValue;
        
        for (int i = m_activeBlocks.Count - 1; i > -1; --i)
        {
            // Only blocks that end at or after the position qualify. The block whose end is
            // nearest ahead of positionX is chosen.
            float xDifference = m_activeBlocks[i].m_worldPosition.x + m_activeBlocks[i].m_width - positionX;
            if (xDifference >= 0f)
            {
                if (xDifference < closestDistance || closestDistance < 0f)
                {
                    closestDistance = xDifference;
                    closestIdx = i;
                }
            }
        }

        if (closestIdx > -1)
            return m_activeBlocks[closestIdx];

        return null;
    }

    #endregion

    #endregion

    #region Structs/classes

    /// <summary>
    /// Start and end X of one landscape. An m_endX below zero means the landscape is still open.
    /// </summary>
    public struct ActiveLandscapeInfo
    {
        public float m_startX;
        public float m_endX;
        public RELandscapeInfo m_landscape;

        public ActiveLandscapeInfo(float startX, float endX, RELandscapeInfo landscape)
        {
            this.m_startX = startX;
            this.m_endX = endX;
            this.m_landscape = landscape;
        }

        public void SetEndX(float endX)
        {
            this.m_endX = endX;
        }

        public void Reset()
        {
            m_startX = -1f;
            m_endX = -1f;
            m_landscape = null;
        }
    }

    #endregion
}
