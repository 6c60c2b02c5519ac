/*
 * Holds the game's runtime object pools and hands pooled objects out and takes them back by type
 * index. InitBasePools builds one pool for each entry in the matching REResourcesManager resource
 * list, for obstacles, ground block parts, collectibles, collectible paths and path parts,
 * particle fx, shadows, decoration sprites and ground block part fx. It also builds
 * single-instance slots for playable characters and camera fx, and stacks of reusable fixed-size
 * lists. Each returned object has to go back to the pool with the same index, either passed in or
 * read from the object's own ID field. OnDestroyCommon destroys the pools and nulls the fields, so
 * a later InitBasePools call builds them again.
 */
using System;
using UnityEngine;

/// <summary>
/// Singleton base class; InitBasePools also assigns s_instance to this component when it is still
/// null.
/// </summary>
public class REPoolsManager : Singleton<REPoolsManager>
{
#region Members
    //prefabs/resources pools
    //characters
    protected REIPlayableCharacter[] m_playableCharacters;
    
    //obstacles
    TPoolableComponentPool<REObstacle>[] m_obstaclePools;

    //ground block parts - typically pooled items are dinamically created based on a config file, however, since we have very few types, we make an exception for performance sake
    TPoolableComponentPool<REAdditionalGroundBlockPart>[] m_groundBlockPartsPools;

    //collectibles
    TPoolableComponentPool<RECollectible>[] m_collectiblesPools;

    //collectible sets
    TPoolableComponentPool<RECollectiblePath>[] m_collectiblePathsPools;

    //collectible paths' additional parts
    TPoolableComponentPool<RECollectiblePathAdditionalPart>[] m_collectiblePathPartsPools;

    //fx
    ParticleSystemPool[] m_fxPools;

    //shadows
    TPoolableComponentPool<RESimpleShadowPlane>[] m_shadowsPools;
    
    //camera fx
    RECameraFX[] m_cameraFXs;

    //landscape visible trigger (performance optimization)
    TPoolableComponentPool<RELandscapeChangeTrigger2D> m_landscapeChangeTriggers;

    //dynamically instantiated items - note that these items only are added the generic arrays pool when they are deactivated, and never destroyed
    protected TPoolableComponentPool<REDecorationItem>[] m_decorationItemsPools;
    /// <summary>
    /// Built in InitBasePools from m_decorationsSpritesInfos; the release overload without an index
    /// picks the pool from REDecorationSprite.m_decoSpriteID.
    /// </summary>
    protected TPoolableComponentPool<REDecorationSprite>[] m_decorationSpritesPools;
    
    //lists
    //allow to only define the objects array, and lazy load the way they need - DO NOT ALLOCATE ONE OF EACH CLASS! - 
    //very important if I want to be able to configure stuff easily per project, which makes performance configurable
    protected FixedSizeArray<FixedSizeArray<REDecorationItem>> m_decorationItemsArrays;
    /// <summary>
    /// Stack of spare sprite lists: GetDecorationSpritesList pops the last one and
    /// ReleaseDecorationSpritesList pushes one back, so a list that is never released is gone from
    /// the stack.
    /// </summary>
    protected FixedSizeArray<FixedSizeArray<REDecorationSprite>> m_decorationSpritesArrays;
    /// <summary>
    /// Stack of spare particle system lists, taken and returned through GetParticleSystemList and
    /// ReleaseParticleSystemList.
    /// </summary>
    private FixedSizeArray<FixedSizeArray<ParticleSystem>> m_particleSystemsArrays;

    /// <summary>
    /// Number of spare decoration item lists to create; 0 skips building the stack and leaves
    /// m_decorationItemsArrays null.
    /// </summary>
    public int m_decorationItemsArraysCnt = 10;
    /// <summary>
    /// Capacity given to each spare decoration item list.
    /// </summary>
    public int m_maxDecorationItemsPerBlock = 20;

    /// <summary>
    /// Number of spare decoration sprite lists; 0 leaves m_decorationSpritesArrays null.
    /// </summary>
    public int m_decorationSpriteArraysCnt = 20;
    /// <summary>
    /// Capacity given to each spare decoration sprite list.
    /// </summary>
    public int m_maxDecorationspritesPerBlock = 50;

    /// <summary>
    /// Number of spare particle system lists; unlike the decoration counts, 0 still creates the
    /// outer stack, just with nothing in it.
    /// </summary>
    public int m_particleSystemsArraysCnt = 5;
    /// <summary>
    /// Capacity given to each spare particle system list.
    /// </summary>
    public int m_maxParticleSystemsArraySize = 16;

    //fixed block parts fx
    public TPoolableComponentPool<REPoolableFX>[] m_groundBlockPartsFxPools;
#endregion

#region Methods
    /// <summary>
    /// Builds only the groups whose field is still null, so a repeat call keeps existing pools and
    /// fills in only groups that were never built or were freed by OnDestroyCommon. Each pool array
    /// takes its length from the matching resource list, and pool i takes its prefab and sizes from
    /// entry i, so a type index means the same thing in both places.
    /// </summary>
    public void InitBasePools()
    {
        // Lets the singleton resolve to this component even when nothing else has set the instance
        // yet.
        if (s_instance == null)
        {
            s_instance = this;
        }


        // Fetched once and reused by most groups below; the shadow and block part fx groups go
        // through REResourcesManager.Instance again, which gives the same object.
        REResourcesManager l_resourcesManager = REResourcesManager.Instance;

        if (m_playableCharacters == null)
        {
            // One slot per character factory; LoadAllPlayableCharacters then fills every slot with
            // a loaded, reset instance.
            m_playableCharacters = new REIPlayableCharacter[l_resourcesManager.m_charactersFactoryCenter.GetFactoriesCnt()];
            LoadAllPlayableCharacters();
        }

        //obstacles - we use this strategy because we know we'll use obstacles of different types - it avoids having to destroy/reinstantiate a lot of them
        if (m_obstaclePools == null)
        {
            REObstacleFactoryCenter l_manager = l_resourcesManager.m_obstacleFactoryCenter;

            // One pool per obstacle entry; index i here is the obstacle type used by GetObstacle
            // and ReleaseObstacle.
            m_obstaclePools = new TPoolableComponentPool<REObstacle>[l_manager.GetObstaclesCnt()];

            for (int i = 0; i < m_obstaclePools.Length; ++i)
            {
                int l_startPoolSize, l_maxPoolSize;
                // Both the start and max pool sizes are written through the out
                // parameters and passed on to the pool.
                GameObject l_prefab = l_manager.GetObstaclePrefab(i, out l_startPoolSize, out l_maxPoolSize);

                // Constructor arguments are max size, prefab, then start size; every pool built
                // below uses the same order.
                m_obstaclePools[i] = new TPoolableComponentPool<REObstacle>(l_maxPoolSize, l_prefab, l_startPoolSize);
            }
        }

        //ground block parts - typically pooled items are dinamically created based on a config file, however, since we have very few types, we make an exception for performance sake
        if (m_groundBlockPartsPools == null)
        {
            REGroundBlockFactoryCenter l_manager = l_resourcesManager.m_groundBlockFactoryCenter;

            // Declared outside the loop; the out call overwrites both values on every iteration,
            // so the 0 initial values are never used for a pool.
            int l_startPoolSize = 0, l_maxPoolSize = 0;
            m_groundBlockPartsPools = new TPoolableComponentPool<REAdditionalGroundBlockPart>[l_manager.GetGroundBlocksPartsCnt()];
            for (int i = 0; i < m_groundBlockPartsPools.Length; ++i)
            {
                GameObject l_prefab = l_manager.GetGroundBlockPartPrefab(i, out l_startPoolSize, out l_maxPoolSize);

                m_groundBlockPartsPools[i] = new TPoolableComponentPool<REAdditionalGroundBlockPart>(l_maxPoolSize, l_prefab, l_startPoolSize);
            }
        }

        //collectibles
        if (m_collectiblesPools == null)
        {
            PoolableResourceInfoList l_collInfos = l_resourcesManager.m_collectiblesInfos;

            m_collectiblesPools = new TPoolableComponentPool<RECollectible>[l_collInfos.GetResourcesCount()];

            for (int i = 0; i < m_collectiblesPools.Length; ++i)
            {
                // GetPoolSize fills the max-size argument and GetStartingPoolSize the start-size
                // argument, the same pattern the later groups follow.
                m_collectiblesPools[i] = new TPoolableComponentPool<RECollectible>(l_collInfos.GetPoolSize(i), l_collInfos.GetPrefab(i), l_collInfos.GetStartingPoolSize(i));
            }
        }

        //collectible paths
        if (m_collectiblePathsPools == null)
        {
            PoolableResourceInfoList l_collPathInfos = l_resourcesManager.m_collectiblePaths;

            m_collectiblePathsPools = new TPoolableComponentPool<RECollectiblePath>[l_collPathInfos.GetResourcesCount()];

            for (int i = 0; i < m_collectiblePathsPools.Length; ++i)
            {
                m_collectiblePathsPools[i] = new TPoolableComponentPool<RECollectiblePath>(l_collPathInfos.GetPoolSize(i), l_collPathInfos.GetPrefab(i), l_collPathInfos.GetStartingPoolSize(i));
            }
        }

        //additional part poolable paths
        if (m_collectiblePathPartsPools == null)
        {
            PoolableResourceInfoList l_collPathInfos = l_resourcesManager.m_collectibleAdditionalPartsInfos;

            m_collectiblePathPartsPools = new TPoolableComponentPool<RECollectiblePathAdditionalPart>[l_collPathInfos.GetResourcesCount()];

            for (int i = 0; i < m_collectiblePathPartsPools.Length; ++i)
            {
                m_collectiblePathPartsPools[i] = new TPoolableComponentPool<RECollectiblePathAdditionalPart>(l_collPathInfos.GetPoolSize(i), l_collPathInfos.GetPrefab(i), l_collPathInfos.GetStartingPoolSize(i));
            }
        }

        // These pools hold raw ParticleSystem objects and are released through Release rather than
        // ReleasePoolable.
        if (m_fxPools == null)
        {
            PoolableResourceInfoList l_fxInfos = l_resourcesManager.m_fxInfos;

            m_fxPools = new ParticleSystemPool[l_fxInfos.GetResourcesCount()];

            for (int i = 0; i < m_fxPools.Length; ++i)
            {
                m_fxPools[i] = new ParticleSystemPool(l_fxInfos.GetPoolSize(i), l_fxInfos.GetPrefab(i), l_fxInfos.GetStartingPoolSize(i));
            }
        }

        //shadows
        if (m_shadowsPools == null)
        {
            PoolableResourceInfoList l_shadowsInfos = REResourcesManager.Instance.m_simpleShadowsInfos;
            // Shadow index i matches the shadowID that GetSimpleShadow and ReleaseSimpleShadow
            // take.
            m_shadowsPools = new TPoolableComponentPool<RESimpleShadowPlane>[l_shadowsInfos.GetResourcesCount()];
            for (int i = 0; i < m_shadowsPools.Length; ++i)
            {
                m_shadowsPools[i] = new TPoolableComponentPool<RESimpleShadowPlane>(l_shadowsInfos.GetPoolSize(i), l_shadowsInfos.GetPrefab(i), l_shadowsInfos.GetStartingPoolSize(i) );
            }
        }

        //camera fx
        if (m_cameraFXs == null)
        {
            // Only sized here: no camera fx objects are created, so each slot stays null, and
            // GetCameraFX returns null, until ReleaseCameraFX stores an instance.
            m_cameraFXs = new RECameraFX[l_resourcesManager.m_cameraFXInfos.GetResourcesCount()];            
        }

        //landscape change triggers
        if(m_landscapeChangeTriggers == null)
        {
            PoolableResourceInfoList l_triggerInfo = l_resourcesManager.m_landscapeChangeTriggerInfo;
            // Unlike the other groups this is one pool, built from entry 0 of the trigger info
            // list; any further entries are not read.
            m_landscapeChangeTriggers = new TPoolableComponentPool<RELandscapeChangeTrigger2D>(
                l_triggerInfo.GetPoolSize(0), l_triggerInfo.GetPrefab(0), l_triggerInfo.GetStartingPoolSize(0)
                );
        }

        //dynamically instantiated items - note that these items only are added the generic arrays pool when they are deactivated, and never destroyed
        if (m_decorationSpritesPools == null)
        {
            PoolableResourceInfoList l_decoSpritesInfos = l_resourcesManager.m_decorationsSpritesInfos;

            // Index i matches the decoSpriteID passed to GetDecorationSprite and
            // REDecorationSprite.m_decoSpriteID.
            m_decorationSpritesPools = new TPoolableComponentPool<REDecorationSprite>[l_decoSpritesInfos.GetResourcesCount()];

            for (int i = 0; i < m_decorationSpritesPools.Length; ++i)
            {
                m_decorationSpritesPools[i] = new TPoolableComponentPool<REDecorationSprite>(l_decoSpritesInfos.GetPoolSize(i), l_decoSpritesInfos.GetPrefab(i), l_decoSpritesInfos.GetStartingPoolSize(i));
            }
        }

        //lists
        if (m_decorationItemsArrays == null && m_decorationItemsArraysCnt != 0)
        {
            // Fills the outer stack with m_decorationItemsArraysCnt inner lists sized by
            // m_maxDecorationItemsPerBlock, which is 10 lists of 20 with the defaults.
            m_decorationItemsArrays = new FixedSizeArray<FixedSizeArray<REDecorationItem>>(m_decorationItemsArraysCnt);
            for (int i = 0; i < m_decorationItemsArraysCnt; ++i)
            {
                m_decorationItemsArrays.Add(new FixedSizeArray<REDecorationItem>(m_maxDecorationItemsPerBlock));
            }
        }
        
        if (m_decorationSpritesArrays == null && m_decorationSpriteArraysCnt != 0)
        {
            // With the defaults this gives 20 lists sized 50.
            m_decorationSpritesArrays = new FixedSizeArray<FixedSizeArray<REDecorationSprite>>(m_decorationSpriteArraysCnt);
            for (int i = 0; i < m_decorationSpriteArraysCnt; ++i)
            {
                m_decorationSpritesArrays.Add(new FixedSizeArray<REDecorationSprite>(m_maxDecorationspritesPerBlock));
            }
        }

        // There is no count check here, so this group is always built; with the defaults it holds
        // 5 lists sized 16.
        if (m_particleSystemsArrays == null)
        {
            m_particleSystemsArrays = new FixedSizeArray<FixedSizeArray<ParticleSystem>>(m_particleSystemsArraysCnt);
            for (int i = 0; i < m_particleSystemsArraysCnt; ++i)
            {
                m_particleSystemsArrays.Add(new FixedSizeArray<ParticleSystem>(m_maxParticleSystemsArraySize));
            }
        }

        //block part fx
        if(m_groundBlockPartsFxPools == null)
        {
            // Index i matches REPoolableFX.m_fxID, which ReleaseGroundBlockPartFX uses to find the
            // pool.
            PoolableResourceInfoList l_waterfallResourceInfo = REResourcesManager.Instance.m_waterfallFxInfos;

            m_groundBlockPartsFxPools = new TPoolableComponentPool<REPoolableFX>[l_waterfallResourceInfo.GetResourcesCount()];
            for (int i = 0; i < m_groundBlockPartsFxPools.Length; ++i)
            {
                m_groundBlockPartsFxPools[i] = new TPoolableComponentPool<REPoolableFX>(l_waterfallResourceInfo.GetPoolSize(i), l_waterfallResourceInfo.GetPrefab(i), l_waterfallResourceInfo.GetStartingPoolSize(i));
            }
        }
    }

    /// <summary>
    /// For each group that is not null, destroys its pools, clears the array and nulls the field,
    /// so InitBasePools sees the group as unbuilt and rebuilds it. Character and camera fx slots
    /// are only emptied, and the spare list stacks only cleared; no Destroy is called on them.
    /// </summary>
    protected void OnDestroyCommon()
    {
        //characters
        if (m_playableCharacters != null)
        {
            // Only drops the references; the character instances in the slots are not destroyed
            // here.
            Array.Clear(m_playableCharacters, 0, m_playableCharacters.Length);
            m_playableCharacters = null;
        }

        //obstacles
        if (m_obstaclePools != null)
        {
            for (int i = 0; i < m_obstaclePools.Length; ++i)
            {
                // Each pool's own Destroy handles the instances it holds before the array itself
                // is dropped.
                m_obstaclePools[i].Destroy();
            }

            Array.Clear(m_obstaclePools, 0, m_obstaclePools.Length);
            m_obstaclePools = null;
        }

        //ground block parts
        if (m_groundBlockPartsPools != null)
        {
            // This group is walked from the last pool to the first, while every other group is
            // walked forward.
            for (int i = m_groundBlockPartsPools.Length - 1; i > -1; --i)
            {
                m_groundBlockPartsPools[i].Destroy();
            }

            Array.Clear(m_groundBlockPartsPools, 0, m_groundBlockPartsPools.Length);
            m_groundBlockPartsPools = null;
        }

        //collectibles
        if (m_collectiblesPools != null)
        {
            for (int i = 0; i < m_collectiblesPools.Length; ++i)
            {
                m_collectiblesPools[i].Destroy();
            }

            Array.Clear(m_collectiblesPools, 0, m_collectiblesPools.Length);
            m_collectiblesPools = null;
        }

        //fx
        if (m_fxPools != null)
        {
            for (int i = 0; i < m_fxPools.Length; ++i)
            {
                m_fxPools[i].Destroy();
            }

            Array.Clear(m_fxPools, 0, m_fxPools.Length);
            m_fxPools = null;
        }

        //shadows
        if (m_shadowsPools != null)
        {
            for (int i = 0; i < m_shadowsPools.Length; ++i)
            {
                m_shadowsPools[i].Destroy();
            }
            Array.Clear(m_shadowsPools, 0, m_shadowsPools.Length);
            m_shadowsPools = null;
        }

        //camera fx
        if (m_cameraFXs != null)
        {
            // Camera fx instances are only dereferenced, not destroyed.
            Array.Clear(m_cameraFXs, 0, m_cameraFXs.Length);
            m_cameraFXs = null;
        }

        //landscape change triggers
        if(m_landscapeChangeTriggers != null)
        {
            // A single pool rather than an array, so it is destroyed directly.
            m_landscapeChangeTriggers.Destroy();
            m_landscapeChangeTriggers = null;
        }

        //dinamic objects
        if (m_decorationItemsPools != null)
        {
            for (int i = 0; i < m_decorationItemsPools.Length; ++i)
            {
                m_decorationItemsPools[i].Destroy();
            }

            Array.Clear(m_decorationItemsPools, 0, m_decorationItemsPools.Length);
            m_decorationItemsPools = null;
        }

        if (m_decorationSpritesPools != null)
        {
            for (int i = 0; i < m_decorationSpritesPools.Length; ++i)
            {
                m_decorationSpritesPools[i].Destroy();
            }

            Array.Clear(m_decorationSpritesPools, 0, m_decorationSpritesPools.Length);
            m_decorationSpritesPools = null;
        }

        //lists
        if (m_decorationItemsArrays != null)
        {
            // Empties every spare list still on the stack before clearing the stack; lists that
            // are handed out and not yet released are not touched.
            for (int i = 0; i < m_decorationItemsArrays.Count; ++i)
            {
                m_decorationItemsArrays.Get(i).Clear();
            }
            m_decorationItemsArrays.Clear();
            m_decorationItemsArrays = null;
        }

        if (m_decorationSpritesArrays != null)
        {
            for (int i = 0; i < m_decorationSpritesArrays.Count; ++i)
            {
                m_decorationSpritesArrays.Get(i).Clear();
            }
            m_decorationSpritesArrays.Clear();
            m_decorationSpritesArrays = null;
        }

        if (m_particleSystemsArrays != null)
        {
            for (int i = 0; i < m_particleSystemsArrays.Count; ++i)
            {
                m_particleSystemsArrays.Get(i).Clear();
            }
            m_particleSystemsArrays.Clear();
            m_particleSystemsArrays = null;
        }

        //collectible params and path parts
        if (m_collectiblePathsPools != null)
        {
            // Collectible path and path part pools are torn down last, after the list stacks.
            for (int i = 0; i < m_collectiblePathsPools.Length; ++i)
            {
                m_collectiblePathsPools[i].Destroy();
            }

            Array.Clear(m_collectiblePathsPools, 0, m_collectiblePathsPools.Length);
            m_collectiblePathsPools = null;
        }

        if (m_collectiblePathPartsPools != null)
        {
            for (int i = 0; i < m_collectiblePathPartsPools.Length; ++i)
            {
                m_collectiblePathPartsPools[i].Destroy();
            }

            Array.Clear(m_collectiblePathPartsPools, 0, m_collectiblePathPartsPools.Length);
            m_collectiblePathPartsPools = null;
        }

        //block part fx
        if (m_groundBlockPartsFxPools != null)
        {
            for (int i = 0; i < m_groundBlockPartsFxPools.Length; ++i)
            {
                m_groundBlockPartsFxPools[i].Destroy();
            }

            Array.Clear(m_groundBlockPartsFxPools, 0, m_groundBlockPartsFxPools.Length);
            m_groundBlockPartsFxPools = null;
        }        
    }


    //convenience functions
    //characters
    public void LoadAllCharactersAsync()
    {
        // Starts an async load for every character factory index; the results are not stored in
        // m_playableCharacters by this method.
        UnityCustom.ResourcesManagement.Factories.FactoryCenter l_characterManager = REResourcesManager.Instance.m_charactersFactoryCenter;
        int l_factoriesCnt = l_characterManager.GetFactoriesCnt();
        for (int i = 0; i < l_factoriesCnt; ++i)
        {
            l_characterManager.LoadPrefabInstanceAsync(i);
        }
    }

    /// <summary>
    /// Requires InitBasePools to have sized m_playableCharacters. Only null slots are loaded, so a
    /// character currently taken through GetPlayableCharacter leaves an empty slot and gets a
    /// second, new instance here.
    /// </summary>
    public void LoadAllPlayableCharacters()
    {
        int l_cnt = m_playableCharacters.Length;
        for (int i = 0; i < l_cnt; ++i)
        {
            if (m_playableCharacters[i] == null)
            {
                LoadPlayableCharacter(i);
            }
        }
    }

    /// <summary>
    /// Loads synchronously through the character factory and resets the new instance; an occupied
    /// slot is returned as it is, without another reset.
    /// </summary>
    public REIPlayableCharacter LoadPlayableCharacter(int characterType)
    {
        if (m_playableCharacters[characterType] == null)
        {
            m_playableCharacters[characterType] = (Singleton<REResourcesManager>.Instance.m_charactersFactoryCenter.LoadPrefabInstance(characterType)) as REIPlayableCharacter;
            m_playableCharacters[characterType].ResetObject();
        }

        return m_playableCharacters[characterType];
    }

    /// <summary>
    /// Hands out the slot's instance, loading one first if the slot is empty, and then nulls the
    /// slot to mark it as taken. A second call before release therefore loads and returns a fresh
    /// instance.
    /// </summary>
    public REIPlayableCharacter GetPlayableCharacter(int characterType)
    {
        REIPlayableCharacter l_pc = m_playableCharacters[characterType];

        if (l_pc == null)
        {
            l_pc = LoadPlayableCharacter(characterType);
        }

        m_playableCharacters[characterType] = null;

        return l_pc;
    }

    public void ReleasePlayableCharacter(int characterType, REIPlayableCharacter playableCharacter)
    {
        // Resets before storing the instance, so the next GetPlayableCharacter returns it in its
        // reset state; anything already in the slot is overwritten.
        playableCharacter.ResetObject();
        m_playableCharacters[characterType] = playableCharacter;
    }

    public void ReleasePlayableCharacter(REIPlayableCharacter playableCharacter)
    {
        playableCharacter.ResetObject();
        // Same as the overload above, but the slot index comes from the character's own
        // m_characterID.
        m_playableCharacters[playableCharacter.m_characterID] = playableCharacter;
    }

    //obstacles
    public bool IsObstacleAvailable(int obstacleType)
    {
        // Looks only at the count of items the pool currently has available.
        return m_obstaclePools[obstacleType].GetAvailableItemsCnt() != 0;
    }

    public REObstacle WatchObstacle(int obstacleType)
    {
        // Returns WatchFirstPoolable's result; unlike GetObstacle it does not call
        // AllocateOrCreate.
        return m_obstaclePools[obstacleType].WatchFirstPoolable();
    }

    public REObstacle GetObstacle(int obstacleType)
    {
        return m_obstaclePools[obstacleType].AllocateOrCreate();
    }

    /// <summary>
    /// Picks the pool with the most available items, with ties going to the lower index because the
    /// test is strict. Since l_maxCnt starts at -1, pool 0 wins even when every pool reports 0, and
    /// AllocateOrCreate is called on it; null comes back only when there are no pools. Example:
    /// counts 2, 5, 5 pick index 1.
    /// </summary>
    public REObstacle GetMostAvailableObstacle()
    {
        //watch least instantiated obstacle
        int l_maxCnt = -1;
        int l_maxId = -1;
        for(int i = 0; i < m_obstaclePools.Length; ++i)
        {
            int l_availableItemsCnt = m_obstaclePools[i].GetAvailableItemsCnt();
            if(l_availableItemsCnt > l_maxCnt)
            {
                l_maxId = i;
                l_maxCnt = l_availableItemsCnt;
            }
        }

        if(l_maxId > -1)
        {
            return m_obstaclePools[l_maxId].AllocateOrCreate();
        }

        return null;
    }

    /// <summary>
    /// Same scan as GetMostAvailableObstacle, but it allocates nothing. It returns -1 when the best
    /// count is 0, and otherwise the m_obstacleID of that pool's first available item rather than
    /// the pool index. Example: counts 0, 3 give the ID read from pool 1.
    /// </summary>
    public int GetMostAvailableObstacleType()
    {
        //watch least instantiated obstacle
        int l_maxCnt = -1;
        int l_maxId = -1;
        for (int i = 0; i < m_obstaclePools.Length; ++i)
        {
            int l_availableItemsCnt = m_obstaclePools[i].GetAvailableItemsCnt();
            if (l_availableItemsCnt > l_maxCnt)
            {
                l_maxId = i;
                l_maxCnt = l_availableItemsCnt;
            }
        }

        if (l_maxId > -1 && l_maxCnt > 0)
        {
            return m_obstaclePools[l_maxId].WatchFirstPoolable().m_obstacleID;
        }

        return -1;
    }

    /// <summary>
    /// l_maxCnt starts at 0, so only pools with at least one available item are considered. Each
    /// candidate's type is read from its first available item and must be in allowedObstacleIDs
    /// before it can win, and a rejected pool does not raise the bar. Example: counts 4, 6 with
    /// only pool 0's ID allowed pick pool 0. Returns null if no allowed pool has an available item.
    /// </summary>
    public REObstacle GetMostAvailableObstacle(int[] allowedObstacleIDs)
    {
        int l_maxCnt = 0;
        int l_maxId = -1;
        for (int i = 0; i < m_obstaclePools.Length; ++i)
        {
            int l_availableItemsCnt = m_obstaclePools[i].GetAvailableItemsCnt();
            if (l_availableItemsCnt > l_maxCnt)
            {
                //check that obstacle type is allowed before saving index
                int l_obstacleID = m_obstaclePools[i].WatchFirstPoolable().m_obstacleID;
                if (System.Array.IndexOf(allowedObstacleIDs, l_obstacleID) > -1)
                {
                    l_maxId = i;
                    l_maxCnt = l_availableItemsCnt;
                }
            }
        }

        if (l_maxId > -1)
        {
            return m_obstaclePools[l_maxId].AllocateOrCreate();
        }

        return null;
    }

    /// <summary>
    /// Same filtered scan as the overload above, returning the winning pool's m_obstacleID instead
    /// of allocating from it, or -1 when no allowed pool has an available item.
    /// </summary>
    public int GetMostAvailableObstacleType(int[] allowedObstacleIDs)
    {
        int l_maxCnt = 0;
        int l_maxId = -1;
        for(int i = 0; i < m_obstaclePools.Length; ++i)
        {
            int l_availableItemsCnt = m_obstaclePools[i].GetAvailableItemsCnt();
            if(l_availableItemsCnt > l_maxCnt)
            {
                //check that obstacle type is allowed before saving index
                int l_obstacleID = m_obstaclePools[i].WatchFirstPoolable().m_obstacleID;
                if(System.Array.IndexOf(allowedObstacleIDs, l_obstacleID) > -1)
                {
                    l_maxId = i;
                    l_maxCnt = l_availableItemsCnt;
                }
            }
        }

        if (l_maxId > -1 && l_maxCnt > 0)
        {
            return m_obstaclePools[l_maxId].WatchFirstPoolable().m_obstacleID;
        }

        return -1;
    }

    public void ReleaseObstacle(int obstacleType, REObstacle obstacle)
    {
        // obstacleType has to be the pool the obstacle came from; nothing here checks that.
        m_obstaclePools[obstacleType].ReleasePoolable(obstacle);
    }

    public void ReleaseObstacle(REObstacle obstacle)
    {
        // Picks the pool from the obstacle's own m_obstacleID, which has to equal its pool index
        // for the obstacle to land back in the right pool.
        m_obstaclePools[obstacle.m_obstacleID].ReleasePoolable(obstacle);
    }

    //collectibles
    public RECollectible GetCollectibleObject(int collectibleID)
    {
        return m_collectiblesPools[collectibleID].AllocateOrCreate();
    }

    /// <summary>
    /// Same selection as GetMostAvailableObstacle: most available items, lowest index on ties, and
    /// pool 0 is chosen even when every pool is empty.
    /// </summary>
    public RECollectible GetMostAvailableCollectibleObject()
    {
        //watch least instantiated collectible
        int l_maxCnt = -1;
        int l_maxId = -1;
        for (int i = 0; i < m_collectiblesPools.Length; ++i)
        {
            int l_availableItemsCnt = m_collectiblesPools[i].GetAvailableItemsCnt();
            if (l_availableItemsCnt > l_maxCnt)
            {
                l_maxId = i;
                l_maxCnt = l_availableItemsCnt;
            }
        }

        if (l_maxId > -1)
        {
            return m_collectiblesPools[l_maxId].AllocateOrCreate();
        }

        return null;
    }

    public void ReleaseCollectible(int collectibleID, RECollectible collectible)
    {
        // collectibleID has to be the index of the pool the collectible was taken from.
        m_collectiblesPools[collectibleID].ReleasePoolable(collectible);
    }

    //collectible sets
    public RECollectiblePath GetCollectiblePath(int pathID = 0) //right now, collectible params only accept one type since they are required to make up a path
    {
        // Uses pool 0 unless another path index is given.
        return m_collectiblePathsPools[pathID].AllocateOrCreate();
    }

    public void ReleaseCollectiblePath(int pathID, RECollectiblePath path)
    {
        m_collectiblePathsPools[pathID].ReleasePoolable(path);
    }

    /// <summary>
    /// Always returns the path to pool 0, matching GetCollectiblePath's default; a path taken from
    /// any other pool has to use the overload that takes an index.
    /// </summary>
    public void ReleaseCollectiblePath(RECollectiblePath path)
    {
        m_collectiblePathsPools[0].ReleasePoolable(path);
    }

    //additional collectible params parts
    public RECollectiblePathAdditionalPart GetCollectiblePathPart(int pathPartID)
    {
        return m_collectiblePathPartsPools[pathPartID].AllocateOrCreate();
    }

    public void ReleaseCollectiblePathPart(int pathPartID, RECollectiblePathAdditionalPart pathPart)
    {
        m_collectiblePathPartsPools[pathPartID].ReleasePoolable(pathPart);
    }

    public void ReleaseCollectiblePathPart(RECollectiblePathAdditionalPart pathPart)
    {
        // Picks the pool from the part's m_partID.
        m_collectiblePathPartsPools[pathPart.m_partID].ReleasePoolable(pathPart);
    }

    //fxs
    public ParticleSystem GetFX(int fxID)
    {
        // Index fxID follows the order of REResourcesManager.m_fxInfos.
        return m_fxPools[fxID].AllocateOrCreate();
    }

    public void ReleaseFX(int fxID, ParticleSystem fx)
    {
        // Goes through the particle pool's Release, not ReleasePoolable, because these pools hold
        // ParticleSystem objects directly.
        m_fxPools[fxID].Release(fx);
    }

    //shadows
    public RESimpleShadowPlane GetSimpleShadow(int shadowID)
    {
        // shadowID follows the order of m_simpleShadowsInfos.
        return m_shadowsPools[shadowID].AllocateOrCreate();
    }

    public void ReleaseSimpleShadow(int shadowID, RESimpleShadowPlane shadow)
    {
        m_shadowsPools[shadowID].ReleasePoolable(shadow);
    }

    //camera fx - currently references are always kept, so we just need to reset so clips are correctly references, but don't re-instantiate anything
    public RECameraFX GetCameraFX(int fxID)
    {
        // Returns the stored instance and empties its slot, so a second call before
        // ReleaseCameraFX returns null.
        RECameraFX l_fx = m_cameraFXs[fxID];

        //Nullification of reference is necessary because right now Camera fx objects are never instantiated nor destroyed, but just kept around - we need to keep track of whether it's available or not
        m_cameraFXs[fxID] = null;

        return l_fx;
    }

    public void ReleaseCameraFX(int fxID, RECameraFX cameraFX)
    {
        // Resets before putting the instance back in its slot, overwriting anything already there.
        cameraFX.ResetObject();
        m_cameraFXs[fxID] = cameraFX;
    }

    public void ReleaseCameraFX(RECameraFX cameraFX)
    {
        cameraFX.ResetObject();
        // Same as above, with the slot index taken from the instance's m_cameraFxID.
        m_cameraFXs[cameraFX.m_cameraFxID] = cameraFX;
    }

    //landscape change pool
    public RELandscapeChangeTrigger2D GetLanscapeChangeTrigger()
    {
        // Every trigger comes from the single pool built from entry 0.
        return m_landscapeChangeTriggers.AllocateOrCreate();
    }

    public void ReleaseLanscapeChangeTrigger(RELandscapeChangeTrigger2D trigger)
    {
        // The trigger is reset here, before it goes back to the pool.
        trigger.ResetObject();
        m_landscapeChangeTriggers.ReleasePoolable(trigger);
    }

    //dynamic objects
    //REDecorationItems
    public REDecorationItem GetDecorationItem(int itemID)
    {
        // itemID indexes m_decorationItemsPools directly.
        return m_decorationItemsPools[itemID].AllocateOrCreate();
    }

    /// <summary>
    /// Same most-available selection as the obstacle version, allocating from the winning
    /// decoration item pool.
    /// </summary>
    public REDecorationItem GetMostAvailableDecorationItem()
    {
        //watch most available item
        int l_maxCnt = -1;
        int l_maxId = -1;
        for (int i = 0; i < m_decorationItemsPools.Length; ++i)
        {
            int l_availableItemsCnt = m_decorationItemsPools[i].GetAvailableItemsCnt();
            if (l_availableItemsCnt > l_maxCnt)
            {
                l_maxId = i;
                l_maxCnt = l_availableItemsCnt;
            }
        }

        if (l_maxId > -1)
        {
            return m_decorationItemsPools[l_maxId].AllocateOrCreate();
        }

        return null;
    }

    public void ReleaseDecorationItem(int itemID, REDecorationItem item)
    {
        m_decorationItemsPools[itemID].ReleasePoolable(item);
    }

    public void ReleaseDecorationItem(REDecorationItem item)
    {
        // Picks the pool from the item's m_itemID.
        m_decorationItemsPools[item.m_itemID].ReleasePoolable(item);
    }

    public int GetDecorationItemsCnt()
    {
        // Valid itemID values run from 0 to this count minus one.
        return m_decorationItemsPools.Length;
    }

    public FixedSizeArray<REDecorationItem> GetDecorationItemsList()
    {
        // Pops the last spare list; it is back on the stack only after ReleaseDecorationItemsList.
        return m_decorationItemsArrays.RemoveLast();
    }

    public void ReleaseDecorationItemsList(FixedSizeArray<REDecorationItem> itemsList)
    {
        // Pushes the list back as it is; no Clear is called here.
        m_decorationItemsArrays.Add(itemsList);
    }

    //      REDecorationSprites
    public FixedSizeArray<REDecorationSprite> GetDecorationSpritesList()
    {
        // Pops the last spare sprite list; return it with ReleaseDecorationSpritesList.
        return m_decorationSpritesArrays.RemoveLast();
    }

    public void ReleaseDecorationSpritesList(FixedSizeArray<REDecorationSprite> itemsList)
    {
        // Pushes the list back as it is, without clearing it.
        m_decorationSpritesArrays.Add(itemsList);
    }

    public REDecorationSprite GetDecorationSprite(int decoSpriteID)
    {
        // decoSpriteID indexes m_decorationSpritesPools, whose order follows
        // m_decorationsSpritesInfos.
        return m_decorationSpritesPools[decoSpriteID].AllocateOrCreate();
    }

    public int GetDecorationSpritesCnt()
    {
        // Valid decoSpriteID values run from 0 to this count minus one.
        return m_decorationSpritesPools.Length;
    }

    /// <summary>
    /// Same most-available selection as the obstacle version; pool 0 is chosen when every pool is
    /// empty, and null comes back only when there are no pools.
    /// </summary>
    public REDecorationSprite GetMostAvailableDecorationSprite()
    {
        int l_maxCnt = -1;
        int l_maxId = -1;
        for (int i = 0; i < m_decorationSpritesPools.Length; ++i)
        {
            int l_availableItemsCnt = m_decorationSpritesPools[i].GetAvailableItemsCnt();
            if (l_availableItemsCnt > l_maxCnt)
            {
                l_maxId = i;
                l_maxCnt = l_availableItemsCnt;
            }
        }

        if (l_maxId > -1)
        {
            return m_decorationSpritesPools[l_maxId].AllocateOrCreate();
        }

        return null;
    }

    public void ReleaseDecorationSprite(int spriteID, REDecorationSprite sprite)
    {
        m_decorationSpritesPools[spriteID].ReleasePoolable(sprite);
    }

    public void ReleaseDecorationSprite(REDecorationSprite sprite)
    {
        // Picks the pool from the sprite's m_decoSpriteID.
        m_decorationSpritesPools[sprite.m_decoSpriteID].ReleasePoolable(sprite);
    }

    //particle systems
    public FixedSizeArray<ParticleSystem> GetParticleSystemList()
    {
        // Pops the last spare particle system list; it returns to the stack only through
        // ReleaseParticleSystemList.
        return m_particleSystemsArrays.RemoveLast();
    }

    public void ReleaseParticleSystemList(FixedSizeArray<ParticleSystem> particleSystemArray)
    {
        // Pushes the list back as it is, without clearing it.
        m_particleSystemsArrays.Add(particleSystemArray);
    }

    public REAdditionalGroundBlockPart GetGroundBlockPart(int partId)
    {
        REAdditionalGroundBlockPart l_obj = m_groundBlockPartsPools[partId].AllocateOrCreate();
        // Stamps the pool index onto the part so that ReleaseGroundBlockPart can find its pool
        // without being given an index.
        l_obj.m_poolID = partId;

        return l_obj;
    }

    public void ReleaseGroundBlockPart(REAdditionalGroundBlockPart blockPart)
    {
        // Relies on the m_poolID set by GetGroundBlockPart; a part not obtained through that
        // method goes back to whatever pool its m_poolID names.
        m_groundBlockPartsPools[blockPart.m_poolID].ReleasePoolable(blockPart);
    }

    //fx
    public REPoolableFX GetGroundBlockPartFX(int fxID)
    {
        // fxID follows the order of REResourcesManager.m_waterfallFxInfos.
        return m_groundBlockPartsFxPools[fxID].AllocateOrCreate();
    }

    public void ReleaseGroundBlockPartFX(REPoolableFX waterfallFX)
    {
        // Picks the pool from the fx's m_fxID.
        m_groundBlockPartsFxPools[waterfallFX.m_fxID].ReleasePoolable(waterfallFX);
    }
#endregion
}
