/*
 * Serializable records that say where each resource lives and track its loading. ResourcePackItem
 * holds one asset's path and ID plus the pending async request and the loaded object, which are
 * NonSerialized and so are not saved with the asset. PoolableResourcePackItem adds pool sizes,
 * SubResourcePackItem refers to a parent by index, and ParentResourcePackItem holds a path whose
 * load yields an array of sub-assets. Each item keeps one request slot for bundles and one for
 * Resources, and the useAssetBundle argument picks which slot a query reads.
 */
using UnityEngine;
using System;

namespace UnityCustom {
    [Serializable]
    public class ResourcePackItem {
        public string           m_path;
        public int              m_id;

        [NonSerialized]
        public AssetBundleRequest m_assetBundleRequest;
        [NonSerialized]
        public ResourceRequest    m_resourceRequest;

        [NonSerialized]
        public UnityEngine.Object m_loadedResource = null;

        /// <summary>
        /// Null-tolerant completion check: returns false when the chosen request was never started,
        /// so it can be polled before any load begins.
        /// </summary>
        public bool IsLoadAsyncComplete(bool useAssetBundle) {
            if (useAssetBundle) {
                if (m_assetBundleRequest != null && m_assetBundleRequest.isDone) {
                    return true;
                }
            }
            else if (m_resourceRequest != null) {
                if (m_resourceRequest.isDone) {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Unlike IsLoadAsyncComplete, this has no null check and throws NullReferenceException if
        /// the selected request is null, so WasLoadAsyncStarted should be checked first.
        /// </summary>
        public bool IsStartedLoadAsyncComplete(bool useAssetBundle) {
            if (useAssetBundle) {
                if (m_assetBundleRequest.isDone) {
                    return true;
                }
            }
            else if (m_resourceRequest.isDone) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True once a request is stored in the slot chosen by useAssetBundle, whether or not it
        /// has finished.
        /// </summary>
        public bool WasLoadAsyncStarted(bool useAssetBundle) {
            if (useAssetBundle) {
                if (m_assetBundleRequest != null) {
                    return true;
                }
            }
            else if (m_resourceRequest != null) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The selected request must be non-null, otherwise NullReferenceException is thrown.
        /// </summary>
        public UnityEngine.Object GetAsyncLoadedAsset(bool useAssetBundle) {
            if (useAssetBundle) {
                return m_assetBundleRequest.asset;
            }
            else {
                return m_resourceRequest.asset;
            }
        }

        /// <summary>
        /// Drops both request references so WasLoadAsyncStarted returns false again;
        /// m_loadedResource is left untouched.
        /// </summary>
        public void ClearAsyncRequests() {
            if (m_assetBundleRequest != null) {
                m_assetBundleRequest = null;
            }

            if (m_resourceRequest != null) {
                m_resourceRequest = null;
            }
        }
    }

    [Serializable]
    public class PoolableResourcePackItem : ResourcePackItem {
        public int              m_startPoolSize;
        public int              m_maxPoolSize;
    }

    [Serializable]
    public class SubResourcePackItem : ResourcePackItem {
        /// <summary>
        /// Index of the parent item this entry belongs to.
        /// </summary>
        public int              m_parentResourceIdx;
        public bool             m_containsSubassets = true;
    }

    [Serializable]
    public class ParentResourcePackItem {
        public string           m_path;

        [NonSerialized]
        public AssetBundleRequest m_assetBundleRequest;
        [NonSerialized]
        public ResourceRequest m_resourceRequest;

        /// <summary>
        /// An array, because loading a parent path yields all of its sub-assets.
        /// </summary>
        [NonSerialized]
        public UnityEngine.Object[] m_loadedResource = null;

        public bool IsLoadAsyncComplete(bool useAssetBundle) {
            if (useAssetBundle) {
                if (m_assetBundleRequest != null && m_assetBundleRequest.isDone) {
                    return true;
                }
            }
            else if (m_resourceRequest != null) {
                if (m_resourceRequest.isDone) {
                    return true;
                }
            }

            return false;
        }

        public bool IsStartedLoadAsyncComplete(bool useAssetBundle) {
            if (useAssetBundle) {
                if (m_assetBundleRequest.isDone) {
                    return true;
                }
            }
            else if (m_resourceRequest.isDone) {
                return true;
            }

            return false;
        }

        public bool WasLoadAsyncStarted(bool useAssetBundle) {
            if (useAssetBundle) {
                if (m_assetBundleRequest != null) {
                    return true;
                }
            }
            else if (m_resourceRequest != null) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With a bundle, returns every asset from the bundle request. Otherwise it ignores
        /// m_resourceRequest and calls Resources.LoadAll synchronously on packPath + m_path; for
        /// example "Meshes/" + "Rock" gives "Meshes/Rock", so packPath must carry its own trailing
        /// separator.
        /// </summary>
        public UnityEngine.Object[] GetAsyncLoadedAssets(bool useAssetBundle, ref string packPath) {
            if (useAssetBundle) {
                return m_assetBundleRequest.allAssets;
            }
            else {
                string path = packPath + m_path;
                return Resources.LoadAll(path);
            }
        }

        /// <summary>
        /// The Resources branch keeps only assets of type T, while the bundle branch still returns
        /// every asset unfiltered.
        /// </summary>
        public UnityEngine.Object[] GetAsyncLoadedAssets<T>(bool useAssetBundle, ref string packPath) where T : UnityEngine.Object {
            if (useAssetBundle) {
                return m_assetBundleRequest.allAssets;
            }
            else {
                string path = packPath + m_path;
                return Resources.LoadAll<T>(path);
            }
        }

        public void ClearAsyncRequests() {
            if (m_assetBundleRequest != null) {
                m_assetBundleRequest = null;
            }

            if (m_resourceRequest != null) {
                m_resourceRequest = null;
            }
        }
    }
}
