/*
 * Lists of resource entries that load the prefab for an index on first use and cache it in that
 * entry. The generic base checks sources in this order: a finished async request's asset, then the
 * named asset bundle (fetched once from AssetBundlesManager), then Resources by path. The poolable
 * variant adds pool sizes per entry, and the mapped variant adds a lookup from resourceID to array
 * index, built by Init. Each final class's constructor fills its array with new entries up to the
 * given count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityCustom;

#region Small BaseClasses

[System.Serializable]
public abstract class TResourceInfoList<T> where T : ResourceInfo
{
    public T[] m_resourcesInfo;

    // Asset bundles
    public bool m_useAssetBundle;
    public string m_assetBundleName;
    /// <summary>
    /// Runtime-only cache of the bundle, fetched the first time any loader needs it.
    /// </summary>
    [System.NonSerialized]
    public AssetBundle m_loadedAssetBundle;

    protected TResourceInfoList()
    {
        
    }

    public GameObject GetInstance(int resourceIdx)
    {
        // Loads only when nothing is cached yet, so later calls reuse the same prefab.
        if(m_resourcesInfo[resourceIdx].loadedResource == null)
        {
            // An async request is used only once it has produced an asset; otherwise a synchronous
            // load from the bundle or from Resources runs.
            if (m_resourcesInfo[resourceIdx].m_resourceRequest != null && m_resourcesInfo[resourceIdx].m_resourceRequest.asset != null)
            {
                m_resourcesInfo[resourceIdx].loadedResource = m_resourcesInfo[resourceIdx].m_resourceRequest.asset as GameObject;
            }
            else if (m_useAssetBundle)
            {
                if (m_loadedAssetBundle == null)
                {
                    // The bundle is requested from AssetBundlesManager only once and then reused
                    // for every entry in this list.
                    m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_assetBundleName);
                }

                m_resourcesInfo[resourceIdx].loadedResource = m_loadedAssetBundle.LoadAsset<GameObject>(m_resourcesInfo[resourceIdx].resourcePath);
            }
            else
            {
                m_resourcesInfo[resourceIdx].loadedResource = Resources.Load<GameObject>(m_resourcesInfo[resourceIdx].resourcePath);
            }
            // The request is dropped once the prefab is cached, whichever source supplied it.
            m_resourcesInfo[resourceIdx].m_resourceRequest = null;
        }

        // Returns a new copy on every call, built from the cached prefab.
        return GameObject.Instantiate(m_resourcesInfo[resourceIdx].loadedResource);
    }

    public int GetResourcesCount()
    {
        return m_resourcesInfo.Length;
    }

    /// <summary>
    /// Follows the same loading steps as GetInstance, but returns the cached prefab itself instead
    /// of a copy.
    /// </summary>
    public GameObject GetPrefab(int resourceIdx)
    {
        if (m_resourcesInfo[resourceIdx].loadedResource == null)
        {
            if (m_resourcesInfo[resourceIdx].m_resourceRequest != null && m_resourcesInfo[resourceIdx].m_resourceRequest.asset != null)
            {
                m_resourcesInfo[resourceIdx].loadedResource = m_resourcesInfo[resourceIdx].m_resourceRequest.asset as GameObject;
            }
            else if (m_useAssetBundle)
            {
                if (m_loadedAssetBundle == null)
                {
                    m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_assetBundleName);
                }

                m_resourcesInfo[resourceIdx].loadedResource = m_loadedAssetBundle.LoadAsset<GameObject>(m_resourcesInfo[resourceIdx].resourcePath);
            }
            else
            {
                m_resourcesInfo[resourceIdx].loadedResource = Resources.Load<GameObject>(m_resourcesInfo[resourceIdx].resourcePath);
            }
            m_resourcesInfo[resourceIdx].m_resourceRequest = null;
        }
        return m_resourcesInfo[resourceIdx].loadedResource;
    }

    /// <summary>
    /// Always goes through the asset bundle, whatever m_useAssetBundle holds, and fetches the
    /// bundle once the same way the other loaders do.
    /// </summary>
    public void LoadAsync(int resourceIdx)
    {
        if (m_loadedAssetBundle == null)
        {
            m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_assetBundleName);
        }

        m_loadedAssetBundle.LoadAssetAsync(m_resourcesInfo[resourceIdx].resourcePath);
    }
}

[System.Serializable]
public abstract class TPoolableResourceInfoList<T> : TResourceInfoList<T> where T : PoolableResourceInfo
{
    protected TPoolableResourceInfoList()
    {
    }

    public int GetPoolSize(int resourceIdx)
    {
        return m_resourcesInfo[resourceIdx].poolSize;
    }

    public int GetStartingPoolSize(int resourceIdx)
    {
        return m_resourcesInfo[resourceIdx].startingPoolSize;
    }
}

#endregion
#region Final Classes

[System.Serializable]
public class ResourceInfoList : TResourceInfoList<ResourceInfo>
{
    public ResourceInfoList(int resourcesCnt)
    {
        // Each slot gets a new entry, so no element of the array is null after construction.
        m_resourcesInfo = new ResourceInfo[resourcesCnt];
        for (int i = 0 ; i < resourcesCnt ; i++)
        {
            m_resourcesInfo[i] = new ResourceInfo();
        }
    }
}

[System.Serializable]
public class PoolableResourceInfoList : TPoolableResourceInfoList<PoolableResourceInfo>
{
    public PoolableResourceInfoList(int resourcesCnt)
    {
        m_resourcesInfo = new PoolableResourceInfo[resourcesCnt];
        for (int i = 0 ; i < resourcesCnt ; i++)
        {
            m_resourcesInfo[i] = new PoolableResourceInfo();
        }
    }
}

[System.Serializable]
public class PoolableResourceInfoMappedList : TPoolableResourceInfoList<PoolableResourceInfoWithID>
{
    /* Members */
    private Dictionary<int, int> m_idToIdxDictionnary;

    /* Functions */
    public PoolableResourceInfoMappedList(int resourcesCnt)
    {
        m_resourcesInfo = new PoolableResourceInfoWithID[resourcesCnt];
        for (int i = 0 ; i < resourcesCnt ; i++)
        {
            m_resourcesInfo[i] = new PoolableResourceInfoWithID();
        }
    }

    public void Init()
    {
        if(m_idToIdxDictionnary == null)
        {
            // Built only once. Dictionary.Add throws on a duplicate resourceID.
            m_idToIdxDictionnary = new Dictionary<int, int>();
            for(int i = 0 ; i < m_resourcesInfo.Length ; ++i)
            {
                m_idToIdxDictionnary.Add(m_resourcesInfo[i].resourceID, i);
            }
        }

    }

    public PoolableResourceInfoWithID GetResource(int resourceID)
    {
        // Init must have run first, and an unknown ID throws KeyNotFoundException.
        return m_resourcesInfo[m_idToIdxDictionnary[resourceID]];
    }
}

#endregion
