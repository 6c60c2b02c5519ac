/*
 * Spawns and recycles pooled group objects along the landscape as the camera moves forward in x.
 * OnBlockAdded rolls a probability for each spawn point of a newly added ground block, queues the
 * chosen points as GroupObjectToSpawn entries and preloads their resources. UpdateManager then
 * runs two throttled passes: one spawns queued entries that come within m_spawnDistance of the
 * reference position, and the other returns active objects to the pool once the camera is more
 * than m_deactivationDistance past them. The class also lends out reusable character lists and
 * maps the player's speed percent to an animation speed. InitManager allocates the arrays and must
 * run before any update; calling it again resets the state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARGroupTriggerableObjectsManager : Singleton<ARGroupTriggerableObjectsManager>
{
    //=================================================================================================================
#region Variables declarations

    public struct GroupObjectToSpawn                            // Structure used to store info about one group object spawn
    {
        /// <summary>
        /// Computed in OnBlockAdded by transforming the spawn point's local position through the
        /// added chunk's parent.
        /// </summary>
        public Vector3                      worldPosition;      // World position
        public Vector3                      groundNormal;       // The normal of the surface on which it is spawned
        public ARLandscapeInfo.GroupObjectInfo groupObjectInfo; // The group object info
        public bool                         isInverted;         // If the landscape is inverted to campera position
        public int                          variant;            // The group object variant
        public Transform                    parent;             // The object parent transform
        public Vector3                      cameraNormal;       // The camera normal

        //-----------------------------------------------------------------------------------------------------------------
        public GroupObjectToSpawn(Vector3 worldPosition, Vector3 groundNormal, ARLandscapeInfo.GroupObjectInfo groupObjectInfo, bool isInverted, int variant, Transform parenTransform, Vector3 cameraNormal)
        {
            this.worldPosition      = worldPosition;
            this.groundNormal       = groundNormal;
            this.groupObjectInfo    = groupObjectInfo;
            this.isInverted         = isInverted;
            this.variant            = variant;
            this.parent             = parenTransform;
            this.cameraNormal       = cameraNormal;
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    public int                          m_maxActiveGroupObjects         = 8;                                                // The maximum number of objects that are active at a time   
    /// <summary>
    /// OnBlockAdded compares this with Random.Range(0, 1) and keeps a spawn point only when the
    /// roll is not above it, so 0.2 keeps about one point in five.
    /// </summary>
    [SerializeField]
    private float                       m_spawnProbability              = 0.2f;                                             // The probability of group object spawn
    /// <summary>
    /// Measured only along x as camera x minus spawn x. For example, with the camera at 150 and the
    /// object spawned at 100, the gap is 50, which is more than 40, so the object is released.
    /// </summary>
    public float                        m_deactivationDistance          = 40.0f;                                            // If it is farther from the camera it will be released to the pool
    /// <summary>
    /// Compared with queued x minus reference x. An entry already behind the reference gives a
    /// negative delta, so it also passes and spawns.
    /// </summary>
    [SerializeField]
    protected float                     m_spawnDistance                 = 290.0f;                                           // If it is closer to the camera than the distance the object will be spawned
    /// <summary>
    /// Both intervals use the same units as the currentTime passed to UpdateManager.
    /// </summary>
    public float                        m_objectsReleaseCheckTime       = 0.2f;                                             // The check time for objects release
    public float                        m_objectsSpawnCheckTime         = 0.2f;                                             // The check time for objects spawn
    /// <summary>
    /// Both start at zero, so the first update whose currentTime exceeds an interval runs that
    /// check.
    /// </summary>
    private float                       m_lastObjectReleaseCheckTime    = 0.0f;                                             // The time of the last release objects check
    private float                       m_lastObjectSpawnCheckTime      = 0.0f;                                             // The time of the last spawn objects check
    /// <summary>
    /// Capacity of m_objectsToSpawn, fixed when InitManager first allocates it.
    /// </summary>
    [SerializeField]
    private int                         m_maxGroupObjectsToSpawn        = 20;                                               // The maximum number of groups objects that can be stored for spawning

    /// <summary>
    /// Stack of cleared character lists that GetPlayableCharacterList reuses before it allocates
    /// new ones.
    /// </summary>
    private List<FixedSizeArray<Component>>     m_playableCharactersList;                                                   // The list of playable characters to chase

    private FixedSizeArray<ARGroupTriggerableObject> 
                                        m_groupObjects;                                                                     // The currently active group objects

    /// <summary>
    /// Reset to zero by InitManager. Its x value positions the animals tutorial when an object
    /// spawns.
    /// </summary>
    private Vector3                     m_lastGroupObjectPosition;                                                          // The last spawned triggerable object position

    private FixedSizeArray<GroupObjectToSpawn>  
                                        m_objectsToSpawn;                                                                   // The objects which are not spawned yet

    [Header("Tutorials")]
    [SerializeField]
    private RETutorialTriggerInfo[]     m_tutorialsToTrigger            = null;                                             // The tutorials which can be triggered
    /// <summary>
    /// UpdateObjectSpawn indexes m_tutorialsToTrigger with this value on every spawn. It must be a
    /// valid index whenever an object can spawn.
    /// </summary>
    [SerializeField]
    private int                         m_animalsTutoIdx                = 0;                                                // The index of the unlock animals tutorial

    /// <summary>
    /// Takes as input the speed percent reported by ARInGameManager.
    /// </summary>
    [Header("Trigger speed")]
    [SerializeField]
    private AnimationCurve              m_characSpeedToAnimSpeed        = null;                                             // Defines the conversion between the player speed and the animation speed

#endregion
    //=================================================================================================================

    //=================================================================================================================
#region Interface

    //-----------------------------------------------------------------------------------------------------------------
    public void InitManager()
    {
        // Init singleton instance reference
        if (s_instance == null)
        {
            // Only assigns when no instance is set, so an existing instance is kept.
            s_instance = this;
        }

        // Init the playable characters list
        if (m_playableCharactersList == null)
        {
            m_playableCharactersList = new List<FixedSizeArray<Component>>();
        }
        else
        {
            // On re-init the pooled lists are emptied but kept for reuse.
            int size = m_playableCharactersList.Count;
            for (int i = 0; i < size; i++)
            {
                m_playableCharactersList[i].Clear();
            }
        }

        // Init group objects list
        if (m_groupObjects == null)
        {
            // Capacity is taken from m_maxActiveGroupObjects only on first init. Later inits reuse
            // this array, so changing the field afterwards has no effect.
            m_groupObjects = new FixedSizeArray<ARGroupTriggerableObject>(m_maxActiveGroupObjects);
        }
        else
        {
            // On re-init, active objects are handed back to the pool rather than dropped.
            ClearGroupObjects();
        }

        // Init objects to spawn list
        if (m_objectsToSpawn == null)
        {
            m_objectsToSpawn = new FixedSizeArray<GroupObjectToSpawn>(m_maxGroupObjectsToSpawn);
        }
        else
        {
            m_objectsToSpawn.Clear();
        }

        m_lastGroupObjectPosition = Vector3.zero;

        if (m_tutorialsToTrigger != null)
        {
            // Clearing isPending lets the spawn check in UpdateObjectSpawn display a tutorial
            // again, unless that tutorial is marked completed.
            for (int i = m_tutorialsToTrigger.Length - 1; i > -1; i--)
            {
                m_tutorialsToTrigger[i].isPending = false;
            }
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    void OnDestroy()
    {
        if (m_playableCharactersList != null)
        {
            for (int i = 0; i < m_playableCharactersList.Count; i++)
            {
                m_playableCharactersList[i].Clear();
            }

            m_playableCharactersList.Clear();
            m_playableCharactersList = null;
        }

        if (m_groupObjects != null)
        {
            m_groupObjects.Clear();
            m_groupObjects = null;
        }

        if (m_objectsToSpawn != null)
        {
            m_objectsToSpawn.Clear();
            m_objectsToSpawn = null;
        }

        if (m_tutorialsToTrigger != null)
        {
            // Sets every element to its default before the reference is dropped.
            System.Array.Clear(m_tutorialsToTrigger, 0, m_tutorialsToTrigger.Length);
            m_tutorialsToTrigger = null;
        }
        m_characSpeedToAnimSpeed = null;
    }

    //-----------------------------------------------------------------------------------------------------------------
    private void UpdateObjectsRelease(Vector3 cameraPosition )
    {
        ARPoolsManager arGroupPoolsManager = REPoolsManager.Instance as ARPoolsManager;
        int count = m_groupObjects.Count;
        ARGroupTriggerableObject currObject;
        float distance;
        // Iterates backwards because SwapWithLast moves the last element into slot i. That element
        // comes from a higher index that has already been checked, so nothing is skipped.
        for (int i = count - 1; i > -1; i--)
        {
            currObject = m_groupObjects.Get(i);
            // Only x is compared, so this assumes the camera progresses along positive x.
            distance = cameraPosition.x - currObject.m_spawnPosition.x;
            if (distance > m_deactivationDistance)
            {
                m_groupObjects.SwapWithLast(i);
                m_groupObjects.RemoveLast();
                arGroupPoolsManager.ReleaseGroupObject(currObject.m_poolID, currObject);
            }
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    private void UpdateObjectSpawn(Vector3 referencePosition)
    {
        float deltaX;
        // Iterates backwards for the same swap-and-remove reason as the release pass.
        for (int i = m_objectsToSpawn.Count - 1; i > -1 ; i--)
        {
            GroupObjectToSpawn objectToSpawn = m_objectsToSpawn[i];
            deltaX = objectToSpawn.worldPosition.x - referencePosition.x;
            // Example: with the entry at x = 500 and the reference at 250, deltaX is 250, which is
            // below 290, so the entry spawns now.
            if (deltaX < m_spawnDistance)
            {
                ARLandscapeInfo.GroupObjectInfo  info = m_objectsToSpawn[i].groupObjectInfo;
                // Always requests pool id 0; the object's skin is switched to the requested group
                // object and variant afterwards.
                ARGroupTriggerableObject spawnedObject = (REPoolsManager.Instance as ARPoolsManager).GetGroupObject(0);

                // If the pool yields nothing, the entry is discarded rather than kept for a later
                // check.
                if (spawnedObject == null)
                {
                    m_objectsToSpawn.SwapWithLast(i);
                    m_objectsToSpawn.RemoveLast();
                    continue;
                }

                spawnedObject.TryChangeSkin(info.m_groupObjectID, info.m_variant);
                // Fields are read from slot i before the swap below overwrites that slot.
                m_lastGroupObjectPosition = m_objectsToSpawn[i].worldPosition;
                spawnedObject.Init(m_lastGroupObjectPosition, m_objectsToSpawn[i].groundNormal, m_objectsToSpawn[i].isInverted, m_objectsToSpawn[i].parent, m_objectsToSpawn[i].cameraNormal);
                m_groupObjects.Add(spawnedObject);

                m_objectsToSpawn.SwapWithLast(i);
                m_objectsToSpawn.RemoveLast();

                // Each spawn shows the animals tutorial at the spawned object's x, unless that
                // tutorial is already pending or completed.
                if (!m_tutorialsToTrigger[m_animalsTutoIdx].isPending &&
                    !m_tutorialsToTrigger[m_animalsTutoIdx].wasCompleted)
                {
                    RETutorialManager.Instance.DisplayIngameTutorial(m_tutorialsToTrigger[m_animalsTutoIdx], m_lastGroupObjectPosition.x, true);
                }
            }
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void UpdateManager(Vector3 referencePosition, float currentTime)
    {
        // Each pass runs only when strictly more than its interval has elapsed since it last ran.
        if (currentTime - m_lastObjectReleaseCheckTime > m_objectsReleaseCheckTime)
        {
            // Release runs before spawn, so slots freed in this call are available when objects
            // are taken from the pool in the same call.
            UpdateObjectsRelease(referencePosition);
            m_lastObjectReleaseCheckTime = currentTime;
        }

        if ( currentTime - m_lastObjectSpawnCheckTime > m_objectsSpawnCheckTime )
        {
            UpdateObjectSpawn(referencePosition);
            m_lastObjectSpawnCheckTime = currentTime;
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    private void ClearGroupObjects()
    {
        // Each object goes back to the pool under its own pool id before the array is emptied.
        int count = m_groupObjects.Count;
        for (int i = count - 1; i > -1 ; i--)
        {
            (REPoolsManager.Instance as ARPoolsManager).ReleaseGroupObject(m_groupObjects[i].m_poolID, m_groupObjects.Get(i));
        }
        m_groupObjects.Clear();
    }
    
    //-----------------------------------------------------------------------------------------------------------------
    public void OnBlockAdded(REGroundBlock groundBlock)
    {
        Transform addedChunkParent = null;
        ARLevelBuilder arLevelBuilder = RELevelBuilder.Instance as ARLevelBuilder;
        // The out parameter receives the chunk transform that converts the spawn points from local
        // to world space.
        ARGroupObjectSpawnInfo[] spawnsInfo = arLevelBuilder.GetLastBlockGroupObjectSpawnInfo(out addedChunkParent);
        int spawnCount = spawnsInfo.Length;
        // Computed once per block and shared by every entry queued from it.
        Vector3 cameraViewNormal = (ARGameCamera.Instance as ARGameCamera).GetCameraViewNormal(arLevelBuilder.GetCurrentLandscapeView());

        for (int i = 0; i < spawnCount; i++)
        {
            float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
            // A roll above the probability skips only this spawn point.
            if (randomValue > m_spawnProbability)
            {
                continue;
            }

            ARLandscapeInfo.GroupObjectInfo randomGroupObject = arLevelBuilder.GetRandomGroupObject();
            if (randomGroupObject == null)
            {
                // Returning here, rather than continuing, stops processing all remaining spawn
                // points of this block.
                return;
            }

            // add to spawn list
            Vector3 worldPosition = addedChunkParent.TransformPoint(spawnsInfo[i].position);
            // The parent stays null unless the spawn point asks to attach, in which case the
            // block's first renderer parent is used.
            Transform parent = null;
            if (spawnsInfo[i].attachToRendererParent)
            {
                parent = groundBlock.m_renderersParent[0];
            }

            // The resources are preloaded at queue time so they are ready when the entry spawns in
            // a later UpdateObjectSpawn pass.
            m_objectsToSpawn.Add( new GroupObjectToSpawn(worldPosition, spawnsInfo[i].groundNormal, randomGroupObject, spawnsInfo[i].isInverted, randomGroupObject.m_variant, parent, cameraViewNormal));
            (REResourcesManager.Instance as ARResourcesManager).PreloadGroupObjectResources(randomGroupObject.m_groupObjectID, randomGroupObject.m_variant);
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    public FixedSizeArray<Component> GetPlayableCharacterList()
    {
        FixedSizeArray<Component> characterList = null;

        // When no pooled list is available, a new one is allocated, sized to the game's maximum
        // character count.
        if (m_playableCharactersList.Count == 0)
        {
            characterList = new FixedSizeArray<Component>((ARInGameManager.Instance as ARInGameManager).GetMaxCharactersCnt());
        }
        else
        {
            // Pooled lists are reused last-in, first-out.
            characterList = m_playableCharactersList[m_playableCharactersList.Count - 1];
            m_playableCharactersList.RemoveAt(m_playableCharactersList.Count - 1);
        }

        return characterList;
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void ReleasePlayableCharacterList(FixedSizeArray<Component> characterList)
    {
        // The list is emptied on return, so the next caller receives an empty list.
        characterList.Clear();
        m_playableCharactersList.Add(characterList);
    }

    //-----------------------------------------------------------------------------------------------------------------
    public float GetAnimationSpeedCoef()
    {
        ARInGameManager ingameManager = ARInGameManager.Instance as ARInGameManager;
        float percent = ingameManager.GetSpeedPercent();
        // Maps the current speed percent through the curve to get the animation speed multiplier.
        return m_characSpeedToAnimSpeed.Evaluate(percent);
    }

#endregion
    //=================================================================================================================

};
