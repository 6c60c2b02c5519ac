/*
 * Abstract base for resource packs stored as ScriptableObject assets. A pack serves resources by
 * position (Idx, from 0 to GetResourcesCnt() - 1) or by an ID that GetResourceID gives for each
 * position. It loads them from Resources or from an asset bundle, depending on m_useAssetBundle.
 * Subclasses supply Init, sync and async loading for one item or all items, and
 * AreAllResourcesLoaded to report completion.
 */
using UnityEngine;
using System;

namespace UnityCustom {
	public abstract class IResourcePack : ScriptableObject
	{
        /// <summary>
        /// Per the tooltip, this holds either the asset bundle name or the path to the parent
        /// folder inside Resources.
        /// </summary>
        [Tooltip("Soit le nom de l'assetbundle, soit le path jusqu'au répertoire parent dans les Resources")]
		public string m_packPath;

        [Header("Asset Bundles")]
		public bool m_useAssetBundle = false;

        /// <summary>
        /// Holds the opened bundle when m_useAssetBundle is set; nothing in this class assigns it.
        /// </summary>
        public AssetBundle m_loadedAssetBundle;

        public abstract void Init();

        public abstract int GetResourcesCnt();
        public abstract int GetResourceID(int resourceIdx);

		public abstract T GetResourceByIdx<T>(int resourceIdx) where T: UnityEngine.Object;
		public abstract T GetResource<T>(int resourceID) where T: UnityEngine.Object;

        public abstract UnityEngine.Object GetResourceByIdx(int resourceIdx);
        public abstract UnityEngine.Object GetResource(int resourceID);

		/// <summary>
		/// Defaults to false, so a subclass that does not override it reports every ID as absent.
		/// </summary>
		public virtual bool ContainsResource(int resourceId) { return false; }

        public abstract void LoadResourceByIdx(int resourceIdx);
        public abstract void LoadResource(int resourceID);

		public abstract void LoadResourceByIdx<T>(int resourceIdx) where T: UnityEngine.Object;
		public abstract void LoadResource<T>(int resourceID) where T: UnityEngine.Object;

        public abstract void LoadResourceAsyncByIdx(int resourceIdx);
        public abstract void LoadResourceAsync(int resourceID);
        public abstract void LoadResourceAsyncByIdx<T>(int resourceIdx) where T: UnityEngine.Object;
		public abstract void LoadResourceAsync<T>(int resourceID) where T: UnityEngine.Object;
		public abstract void LoadAllResourcesAsync();

        public abstract void LoadAllResources();
        public abstract void LoadAllResourcesAsync<T>() where T : UnityEngine.Object;
        public abstract void LoadAllResources<T>() where T: UnityEngine.Object;

        public abstract bool AreAllResourcesLoaded();
    }
}
