/*
 * Creates and holds the component pools for level objects on top of the base REPoolsManager pools.
 * InitPools reads prefabs and sizes from the ARResourcesManager singleton and builds each pool
 * only while its field is null, so repeated calls keep existing pools. The bat and wave pools are
 * instead built lazily by their first Get call, which also configures the first object. Get and
 * Release methods come in pairs indexed by a type or pool ID, and an object must be released with
 * the same ID it was taken with. OnDestroy destroys the pools and clears the fields.
 */
using System;
using UnityEngine;

/// <summary>
/// Responsible for instantiating and storing pools on levels.
/// </summary>
public class ARPoolsManager : REPoolsManager
{
    #region Fields

    /// <summary>
    /// One pool per group-object prefab, indexed by the group object type passed to GetGroupObject
    /// and ReleaseGroupObject.
    /// </summary>
    TPoolableComponentPool<ARGroupTriggerableObject>[] m_groupObjectsPools;
    /// <summary>
    /// One pool per canvas resource, indexed by canvas ID.
    /// </summary>
    TPoolableComponentPool<ARGroupObjectsCanvas>[] m_groupObjectCanvasPool;

    /// <summary>
    /// A single pool built from entry 0 of the jail resource list.
    /// </summary>
    TPoolableComponentPool<ARCharacterJail> m_jailPool;
    ARImprisonedCharacter[] m_imprisonedCharacters;

    TPoolableComponentPool<ARAccelerator>[] m_acceleratorsPools;

    /// <summary>
    /// Built by GetWave, not InitPools, and each entry stays null until its wave ID is first
    /// requested.
    /// </summary>
    public TPoolableComponentPool<ARIWave>[] m_wavesPools;
    public TPoolableComponentPool<ARCavePaint>[] m_cavePaintsPools;
    /// <summary>
    /// Stays null until the first GetBat call.
    /// </summary>
    public TPoolableComponentPool<ARWindBat> m_batPool;

    TPoolableComponentPool<ARCharactersJumper> m_jumperPool;

    #endregion Fields

    #region Public API

    /// <summary>
    /// Requires the REResourcesManager singleton to be an ARResourcesManager, because its AR fields
    /// are read through the cast. Base pools are created first, then each AR pool group is created
    /// only when its field is still null.
    /// </summary>
    public void InitPools()
    {
        ARResourcesManager l_resManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;

        this.InitBasePools();

        if (m_groupObjectsPools == null)
        {
            UnityCustom.GameobjectResourcePack l_groupObjectsResourcePack = (l_resManager.m_groupObjectsFactoryCenter as ARGroupObjectFactoryCenter).GetBasePrefabResourcePack();
            m_groupObjectsPools = new TPoolableComponentPool<ARGroupTriggerableObject>[l_groupObjectsResourcePack.GetResourcesCnt()];
            // Each index gets its own pool, so the backward order only changes creation order. The
            // constructor takes the maximum size, then the prefab, then the starting size.
            for (int i = l_groupObjectsResourcePack.GetResourcesCnt() - 1; i > -1; --i)
            {
                m_groupObjectsPools[i] = new TPoolableComponentPool<ARGroupTriggerableObject>(l_groupObjectsResourcePack.GetMaxPoolSizeByIdx(i), l_groupObjectsResourcePack.GetResourceByIdx<GameObject>(i), l_groupObjectsResourcePack.GetStartingPoolSizeByIdx(i));
            }
        }

        if (m_jailPool == null)
        {
            PoolableResourceInfoList l_jailInfo = l_resManager.m_jailResourceInfos;
            // Only entry 0 of the jail list is used. Any further entries get no pool.
            m_jailPool = new TPoolableComponentPool<ARCharacterJail>(l_jailInfo.GetPoolSize(0), l_jailInfo.GetPrefab(0), l_jailInfo.GetStartingPoolSize(0));
        }

        if (m_acceleratorsPools == null)
        {
            PoolableResourceInfoList l_acceleratorsInfo = l_resManager.m_acceleratorsInfos;
            m_acceleratorsPools = new TPoolableComponentPool<ARAccelerator>[l_acceleratorsInfo.GetResourcesCount()];
            for (int i = 0; i < m_acceleratorsPools.Length; ++i)
            {
                m_acceleratorsPools[i] = new TPoolableComponentPool<ARAccelerator>(l_acceleratorsInfo.GetPoolSize(i), l_acceleratorsInfo.GetPrefab(i), l_acceleratorsInfo.GetStartingPoolSize(i));
            }
        }

        if (m_groupObjectCanvasPool == null)
        {
            PoolableResourceInfoList l_groupObjectCanvasInfo = l_resManager.m_groupObjectCanvas;
            m_groupObjectCanvasPool = new TPoolableComponentPool<ARGroupObjectsCanvas>[l_groupObjectCanvasInfo.GetResourcesCount()];
            for (int i = 0; i < m_groupObjectCanvasPool.Length; ++i)
            {
                m_groupObjectCanvasPool[i] = new TPoolableComponentPool<ARGroupObjectsCanvas>(l_groupObjectCanvasInfo.GetPoolSize(i), l_groupObjectCanvasInfo.GetPrefab(i), l_groupObjectCanvasInfo.GetStartingPoolSize(i));
            }
        }

        if (m_cavePaintsPools == null)
        {
            PoolableResourceInfoList paintResources = l_resManager.m_paintResources;
            m_cavePaintsPools = new TPoolableComponentPool<ARCavePaint>[paintResources.GetResourcesCount()];
            for (int i = 0; i < m_cavePaintsPools.Length; ++i)
            {
                m_cavePaintsPools[i] = new TPoolableComponentPool<ARCavePaint>(paintResources.GetPoolSize(i), paintResources.GetPrefab(i), paintResources.GetStartingPoolSize(i));
            }
        }

        if (m_jumperPool == null)
        {
            PoolableResourceInfoList l_jumperInfo = l_resManager.m_jumperResources;
            // Like the jail pool, the jumper pool uses only entry 0 of its resource list.
            m_jumperPool = new TPoolableComponentPool<ARCharactersJumper>(l_jumperInfo.GetPoolSize(0), l_jumperInfo.GetPrefab(0), l_jumperInfo.GetStartingPoolSize(0));
        }
    }

    /// <summary>
    /// Prepares only what the menu demo needs: decoration sprite pools, decoration sprite arrays
    /// and the characters. It works through the base REResourcesManager, so no AR cast is needed.
    /// </summary>
    public void InitPoolsForDemo()
    {
        REResourcesManager l_resManager = Singleton<REResourcesManager>.Instance;

        if (m_decorationSpritesPools == null)
        {
            PoolableResourceInfoList l_decorationSprites = l_resManager.m_decorationsSpritesInfos;
            m_decorationSpritesPools = new TPoolableComponentPool<REDecorationSprite>[l_decorationSprites.GetResourcesCount()];
            for (int i = 0; i < m_decorationSpritesPools.Length; ++i)
            {
                m_decorationSpritesPools[i] = new TPoolableComponentPool<REDecorationSprite>(l_decorationSprites.GetPoolSize(i), l_decorationSprites.GetPrefab(i), l_decorationSprites.GetStartingPoolSize(i));
            }
        }

        if (m_decorationSpritesArrays == null)
        {
            // Creates m_decorationItemsArraysCnt inner arrays, each sized
            // m_maxDecorationItemsPerBlock.
            m_decorationSpritesArrays = new FixedSizeArray<FixedSizeArray<REDecorationSprite>>(m_decorationItemsArraysCnt);
            for (int i = 0; i < m_decorationItemsArraysCnt; ++i)
            {
                m_decorationSpritesArrays.Add(new FixedSizeArray<REDecorationSprite>(m_maxDecorationItemsPerBlock));
            }
        }

        LoadAllCharactersAsync();
    }

    #endregion Public API

    #region Private/Protected API

    #region Callbacks

    /// <summary>
    /// Base cleanup runs first, then each pool array has every pool destroyed before the array is
    /// cleared and the field set to null.
    /// </summary>
    private void OnDestroy()
    {
        this.OnDestroyCommon();

        if (m_groupObjectsPools != null)
        {
            for (int i = 0; i < m_groupObjectsPools.Length; ++i)
            {
                m_groupObjectsPools[i].Destroy();
            }
            Array.Clear(m_groupObjectsPools, 0, m_groupObjectsPools.Length);
            m_groupObjectsPools = null;
        }

        m_jailPool = null;
        if (m_imprisonedCharacters != null)
        {
            Array.Clear(m_imprisonedCharacters, 0, m_imprisonedCharacters.Length);
            m_imprisonedCharacters = null;
        }

        if (m_acceleratorsPools != null)
        {
            for (int i = 0; i < m_acceleratorsPools.Length; ++i)
            {
                m_acceleratorsPools[i].Destroy();
            }
            Array.Clear(m_acceleratorsPools, 0, m_acceleratorsPools.Length);
            m_acceleratorsPools = null;
        }

        if (m_groupObjectCanvasPool != null)
        {
            for (int i = 0; i < m_groupObjectCanvasPool.Length; ++i)
            {
                m_groupObjectCanvasPool[i].Destroy();
            }
            Array.Clear(m_groupObjectCanvasPool, 0, m_groupObjectCanvasPool.Length);
            m_groupObjectCanvasPool = null;
        }

        if (m_wavesPools != null)
        {
            for (int i = 0; i < m_wavesPools.Length; ++i)
            {
                // Entries exist only for wave IDs that GetWave was called with, so the others are
                // still null here.
                if (m_wavesPools[i] != null)
                {
                    m_wavesPools[i].Destroy();
                }
            }
            Array.Clear(m_wavesPools, 0, m_wavesPools.Length);
            m_wavesPools = null;
        }

        if (m_cavePaintsPools != null)
        {
            for (int i = 0; i < m_cavePaintsPools.Length; ++i)
            {
                m_cavePaintsPools[i].Destroy();
            }
            Array.Clear(m_cavePaintsPools, 0, m_cavePaintsPools.Length);
            m_cavePaintsPools = null;
        }

        m_batPool = null;

        if (m_jumperPool != null)
        {
            m_jumperPool.Destroy();
            m_jumperPool = null;
        }
    }

    #endregion Callbacks

    #endregion Private/Protected API

    #region Pool usage

    /// <summary>
    /// A group object must go back through ReleaseGroupObject with the same groupObjectType, or it
    /// lands in another prefab's pool.
    /// </summary>
    public ARGroupTriggerableObject GetGroupObject(int groupObjectType)
    {
        return m_groupObjectsPools[groupObjectType].AllocateOrCreate();
    }
    public void ReleaseGroupObject(int groupObjectType, ARGroupTriggerableObject groupObject)
    {
        m_groupObjectsPools[groupObjectType].ReleasePoolable(groupObject);
    }

    public ARCharacterJail GetJail()
    {
        // Unlike the other getters, this calls Allocate rather than AllocateOrCreate.
        return m_jailPool.Allocate();
    }
    public void ReleaseJail(ARCharacterJail jail)
    {
        m_jailPool.ReleasePoolable(jail);
    }

    public ARAccelerator GetAccelerator(int acceleratorType)
    {
        return m_acceleratorsPools[acceleratorType].AllocateOrCreate();
    }
    public void ReleaseAccelerator(int acceleratorType, ARAccelerator accelerator)
    {
        m_acceleratorsPools[acceleratorType].ReleasePoolable(accelerator);
    }

    public ARGroupObjectsCanvas GetGroupObjectCanvas(int canvasID)
    {
        return m_groupObjectCanvasPool[canvasID].AllocateOrCreate();
    }
    /// <summary>
    /// The argument order is the reverse of the matching getter: the canvas first, then its ID.
    /// </summary>
    public void ReleaseGroupObjectCanvas(ARGroupObjectsCanvas canvas, int canvasID)
    {
        m_groupObjectCanvasPool[canvasID].ReleasePoolable(canvas);
    }

    /// <summary>
    /// Cave paints always come from pool 0, whatever the size of m_cavePaintsPools.
    /// </summary>
    public ARCavePaint GetCavePaint()
    {
        return m_cavePaintsPools[0].AllocateOrCreate();
    }

    public void ReleaseCavePaint(ARCavePaint paint)
    {
        m_cavePaintsPools[0].ReleasePoolable(paint);
    }

    /// <summary>
    /// On the first call, the pool is built from the sizes and prefab returned by the factory
    /// center, and the first bat gets ChangeBatConfig with config 0. Later calls allocate without
    /// calling the config method.
    /// </summary>
    public ARWindBat GetBat()
    {
        if (m_batPool == null)
        {
            ARResourcesManager l_resManager = Singleton<REResourcesManager>.Instance as ARResourcesManager;
            int l_initialSize;
            int l_maxSize;
            GameObject l_batPrefab = l_resManager.m_specificGameplaysFactoryCenter.GetBatPrefab(out l_initialSize, out l_maxSize);
            m_batPool = new TPoolableComponentPool<ARWindBat>(l_maxSize, l_batPrefab, l_initialSize);
            ARWindBat l_firstBat = m_batPool.AllocateOrCreate();
            l_resManager.m_specificGameplaysFactoryCenter.ChangeBatConfig(l_firstBat, 0);
            return l_firstBat;
        }
        return m_batPool.AllocateOrCreate();
    }
    /// <summary>
    /// Calling this before any GetBat finds m_batPool still null.
    /// </summary>
    public void ReleaseBat(ARWindBat bat)
    {
        m_batPool.ReleasePoolable(bat);
    }

    /// <summary>
    /// Lazy on two levels. The array is sized by GetWavesPrefabsCnt on first use, then a pool is
    /// built per wave ID when first needed. For example, the first GetWave(2) creates the array and
    /// pool 2, then configures and returns that pool's first wave through ChangeWaveConfig with ID
    /// 2. A later GetWave(2) only allocates.
    /// </summary>
    public ARIWave GetWave(int waveId)
    {
        if (m_wavesPools == null)
        {
            int l_wavesCnt = (Singleton<REResourcesManager>.Instance as ARResourcesManager).m_specificGameplaysFactoryCenter.GetWavesPrefabsCnt();
            m_wavesPools = new TPoolableComponentPool<ARIWave>[l_wavesCnt];
        }

        if (m_wavesPools[waveId] == null)
        {
            ARSpecificGameplaysFactoryCenter l_specificFactory = (Singleton<REResourcesManager>.Instance as ARResourcesManager).m_specificGameplaysFactoryCenter;
            int l_startingPoolSize;
            int l_maxPoolSize;
            GameObject l_wavePrefab = l_specificFactory.GetWavePrefab(waveId, out l_startingPoolSize, out l_maxPoolSize);
            m_wavesPools[waveId] = new TPoolableComponentPool<ARIWave>(l_maxPoolSize, l_wavePrefab, l_startingPoolSize);
            ARIWave l_firstWave = m_wavesPools[waveId].AllocateOrCreate();
            l_specificFactory.ChangeWaveConfig(l_firstWave, waveId);
            return l_firstWave;
        }

        return m_wavesPools[waveId].AllocateOrCreate();
    }
    /// <summary>
    /// poolID must be the waveId the wave was obtained with. m_wavesPools is null until GetWave has
    /// run.
    /// </summary>
    public void ReleaseWave(ARIWave wave, int poolID)
    {
        m_wavesPools[poolID].ReleasePoolable(wave);
    }

    public ARCharactersJumper GetJumper()
    {
        return m_jumperPool.AllocateOrCreate();
    }
    public void ReleaseJumper(ARCharactersJumper jumper)
    {
        // The jumper is reset before it goes back, so the next GetJumper hands out a reset object.
        jumper.ResetObject();
        m_jumperPool.ReleasePoolable(jumper);
    }

    #endregion Pool usage
}
