/*
 * Keeps a table of assets addressed by array index or by integer id and loads each one on demand.
 * Assets come either from an asset bundle, fetched once per pack through AssetBundlesManager, or
 * from Resources under m_packPath. Each loaded object is cached in its item's m_loadedResource,
 * and every loader returns early once that is set. Synchronous loads first reuse a finished async
 * request. Async loads are polled: the first call starts a request and a later call stores its
 * result once it completes. TParentResourcePack adds parent items whose whole asset list is loaded
 * at once and handed out to sub-resources by name, and Init must run before any id-based call
 * because ids go through m_idToIdxDictionnary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityCustom
{
	public abstract partial class TParentResourcePack<T, T2> : TResourcePack<T> where T : SubResourcePackItem, new()
		where T2 : ParentResourcePackItem, new()
	{
		/// <summary>
		/// Parent items, indexed by each sub-resource's m_parentResourceIdx; each one holds the
		/// full array of objects loaded from its path.
		/// </summary>
		public T2[] m_parentResources;


		protected TParentResourcePack()
		{
		}


		/// <summary>
		/// The base class's OnDestroy is private and is a separate method from this one, so the
		/// shared cleanup is called here before the parent array is emptied and dropped.
		/// </summary>
		void OnDestroy()
		{
			OnDestroyCommon();

			if(m_parentResources != null)
			{
				Array.Clear(m_parentResources, 0, m_parentResources.Length);
				m_parentResources = null;
			}
		}


		/// <summary>
		/// Loads a parent's whole asset list synchronously, typed as T1. A finished async request
		/// is reused; otherwise all assets at the parent's path come from the bundle or from
		/// Resources. It reloads even if the parent is already loaded, then hands matching objects
		/// to sub-resources.
		/// </summary>
		public void LoadParentResource<T1>(int parentResourceIdx) where T1 : UnityEngine.Object
		{
			T2 parentResource = m_parentResources[parentResourceIdx];

			if(parentResource.IsLoadAsyncComplete(m_useAssetBundle))
			{
				parentResource.m_loadedResource = parentResource.GetAsyncLoadedAssets<T1>(m_useAssetBundle, ref m_packPath);
			}
			else if(m_useAssetBundle)
			{
				if(m_loadedAssetBundle == null)
				{
					// The bundle is fetched once and cached here for every later load in this
					// pack.
					m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
				}
				parentResource.m_loadedResource = m_loadedAssetBundle.LoadAssetWithSubAssets<T1>(parentResource.m_path);
			}
			else 
			{
				// No separator is inserted between the two parts, so m_packPath has to end with
				// one for Resources to find the path.
				parentResource.m_loadedResource = Resources.LoadAll<T1>(m_packPath + parentResource.m_path);
			}

			// Drops the spent request once its result has been taken or replaced by the
			// synchronous load.
			parentResource.ClearAsyncRequests();

			FillSubAssets(parentResource, parentResourceIdx);
		}

		/// <summary>
		/// Untyped twin of the generic version, with the same order of steps; Unity's untyped calls
		/// return assets of any type at the path.
		/// </summary>
		public void LoadParentResource(int parentResourceIdx)
		{
			T2 parentResource = m_parentResources[parentResourceIdx];

			if(parentResource.IsLoadAsyncComplete(m_useAssetBundle))
			{
				parentResource.m_loadedResource = parentResource.GetAsyncLoadedAssets(m_useAssetBundle, ref m_packPath);
			}
			else if(m_useAssetBundle)
			{
				if(m_loadedAssetBundle == null)
				{
					m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
				}
				parentResource.m_loadedResource = m_loadedAssetBundle.LoadAssetWithSubAssets(parentResource.m_path);
			}
			else 
			{
				parentResource.m_loadedResource = Resources.LoadAll(m_packPath + parentResource.m_path);
			}

			parentResource.ClearAsyncRequests();

			FillSubAssets(parentResource, parentResourceIdx);
		}

		/// <summary>
		/// Polling step for a parent. The first call starts a request, and later calls do nothing
		/// until it completes. Then one call stores the assets, clears the request and fills the
		/// sub-resources. Once the parent is loaded, every call returns at once.
		/// </summary>
		public void LoadParentResourceAsync<T1>(int parentResourceIdx) where T1 : UnityEngine.Object
		{
			T2 parentResource = m_parentResources[parentResourceIdx];

			if(parentResource.m_loadedResource == null)
			{	
				if(parentResource.WasLoadAsyncStarted(m_useAssetBundle))
				{
					if(parentResource.IsStartedLoadAsyncComplete(m_useAssetBundle))
					{
						parentResource.m_loadedResource = parentResource.GetAsyncLoadedAssets<T1>(m_useAssetBundle, ref m_packPath);
						parentResource.ClearAsyncRequests();

						FillSubAssets(parentResource, parentResourceIdx);
					}
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					// Only the request is stored here; m_loadedResource stays null until a later
					// call finds the request finished.
					parentResource.m_assetBundleRequest = m_loadedAssetBundle.LoadAssetWithSubAssetsAsync<T1>(parentResource.m_path);
				}
				else
				{
					// Resources.LoadAsync returns a request for one object at the path, whereas
					// the bundle branch requests the asset together with its sub-assets.
					parentResource.m_resourceRequest = Resources.LoadAsync<T1> (m_packPath + parentResource.m_path);
				}
			}
		}

		/// <summary>
		/// Untyped form of the polling loader above.
		/// </summary>
		public void LoadParentResourceAsync(int parentResourceIdx)
		{
			T2 parentResource = m_parentResources[parentResourceIdx];

			if(parentResource.m_loadedResource == null)
			{	
				if(parentResource.WasLoadAsyncStarted(m_useAssetBundle))
				{
					if(parentResource.IsStartedLoadAsyncComplete(m_useAssetBundle))
					{
						parentResource.m_loadedResource = parentResource.GetAsyncLoadedAssets(m_useAssetBundle, ref m_packPath);
						parentResource.ClearAsyncRequests();

						FillSubAssets(parentResource, parentResourceIdx);
					}
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					parentResource.m_assetBundleRequest = m_loadedAssetBundle.LoadAssetWithSubAssetsAsync(parentResource.m_path);
				}
				else
				{
					parentResource.m_resourceRequest = Resources.LoadAsync (m_packPath + parentResource.m_path);
				}
			}
		}


		/// <summary>
		/// Gives each still-unloaded sub-resource of this parent the object from the parent's list
		/// whose name equals the sub-resource's m_path. If the parent loaded objects named "a" and
		/// "b", a sub-resource with m_path "b" receives the second one. A sub-resource with no
		/// match keeps a null m_loadedResource.
		/// </summary>
		protected void FillSubAssets(T2 parentResource, int parentResourceIdx)
		{
			if(parentResource.m_path == "atlas_mob")
			{
				Debug.Log("ff");
			}
			// Items that already hold an object are skipped, so refilling after a parent reload
			// leaves them unchanged.
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				if(m_resources[i].m_containsSubassets && m_resources[i].m_parentResourceIdx == parentResourceIdx
				   && m_resources[i].m_loadedResource == null)
				{
					string subAssetName = m_resources[i].m_path;
					UnityEngine.Object[] parentAssets = parentResource.m_loadedResource;

					// The scan runs from the end and stops at the first hit, so when two objects
					// share a name the one later in the list wins.
					for(int j = parentAssets.Length - 1; j > -1; j--)
					{
						if(parentAssets[j].name == subAssetName)
						{
							m_resources[i].m_loadedResource = parentAssets[j];
							break;
						}
					}
				}
			}
		}


		public override T1 GetResourceByIdx<T1>(int resourceIdx)
		{
			return GetResourceByIdxBase<T1>(resourceIdx);
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown id, and NullReferenceException if Init has
		/// not run.
		/// </summary>
		public override T1 GetResource<T1>(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			return GetResourceByIdxBase<T1>(resourceIdx);
		}

		/// <summary>
		/// Hides the base's typed getter so that typed lookups go through the untyped path below,
		/// which loads parents. The result is cast with as, so a stored object of another type
		/// gives null instead of throwing.
		/// </summary>
		protected new T1 GetResourceByIdxBase<T1>(int resourceIdx) where T1 : UnityEngine.Object
		{
			return GetResourceByIdxBase(resourceIdx) as T1;
		}

		/// <summary>
		/// For a sub-resource, the parent is loaded first, which normally fills this item through
		/// FillSubAssets. If the item is still null, for example because its name was not in the
		/// parent's list, it is loaded on its own from its m_path.
		/// </summary>
		protected UnityEngine.Object GetResourceByIdxBase(int resourceIdx)
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_containsSubassets && m_parentResources[resource.m_parentResourceIdx].m_loadedResource == null)
			{
				LoadParentResource(resource.m_parentResourceIdx);
			}

			if(resource.m_loadedResource == null)
			{
				if(resource.IsLoadAsyncComplete(m_useAssetBundle))
				{
					resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_loadedResource = m_loadedAssetBundle.LoadAsset(resource.m_path);
				}
				else 
				{
					resource.m_loadedResource = Resources.Load(m_packPath + resource.m_path);
				}

				resource.ClearAsyncRequests();
			}

			return resource.m_loadedResource;
		}

		public override UnityEngine.Object GetResourceByIdx(int resourceIdx)
		{
			return GetResourceByIdxBase(resourceIdx);
		}

		public override UnityEngine.Object GetResource(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			return GetResourceByIdxBase(resourceIdx);
		}


		/// <summary>
		/// Resolves the id and calls LoadResourceByIdx&lt;T1&gt;; for a sub-resource that path
		/// loads the parent untyped and then may load the item on its own.
		/// </summary>
		public void LoadMultipleResource<T1>(int resourceID) where T1 : UnityEngine.Object
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			LoadResourceByIdx<T1>(resourceIdx);
		}

		/// <summary>
		/// Typed bulk step. A sub-resource only triggers its parent's load and is never loaded on
		/// its own here; this happens once per parent, since later calls find the parent loaded.
		/// Any other item is loaded singly.
		/// </summary>
		public void LoadMultipleResourceByIdx<T1>(int resourceIdx) where T1 : UnityEngine.Object
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_containsSubassets)
			{
				if(m_parentResources[resource.m_parentResourceIdx].m_loadedResource == null)
				{
					LoadParentResource<T1>(resource.m_parentResourceIdx);
				}
			}
			else
			{
				LoadResourceByIdxBase<T1>(resourceIdx);
			}
		}

		/// <summary>
		/// Async counterpart. While a sub-resource's parent is unloaded, this only advances the
		/// parent's request and returns. Once the parent is loaded, the item falls through to its
		/// own request if FillSubAssets left it null.
		/// </summary>
		public void LoadMultipleResourceAsyncByIdx<T1>(int resourceIdx) where T1 : UnityEngine.Object
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_containsSubassets && m_parentResources[resource.m_parentResourceIdx].m_loadedResource == null)
			{
				LoadParentResourceAsync<T1>(resource.m_parentResourceIdx);
				return;
			}

			if(resource.m_loadedResource == null)
			{	
				if(resource.WasLoadAsyncStarted(m_useAssetBundle))
				{
					if(resource.IsStartedLoadAsyncComplete(m_useAssetBundle))
					{
						resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
					}
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_assetBundleRequest = m_loadedAssetBundle.LoadAssetAsync<T1> (resource.m_path);
				}
				else
				{
					resource.m_resourceRequest = Resources.LoadAsync<T1> (m_packPath + resource.m_path);
				}
			}
		}

		public void LoadMultipleResourceAsync<T1>(int resourceID) where T1 : UnityEngine.Object
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			LoadResourceAsyncByIdx<T1>(resourceIdx);
		}

		/// <summary>
		/// Untyped synchronous load behind LoadResource and LoadResourceByIdx; it follows the same
		/// parent-first order as GetResourceByIdxBase but returns nothing.
		/// </summary>
		protected void LoadResourceByIdxBase(int resourceIdx)
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_containsSubassets && m_parentResources[resource.m_parentResourceIdx].m_loadedResource == null)
			{
				LoadParentResource(resource.m_parentResourceIdx);
			}

			if(resource.m_loadedResource == null)
			{
				if(resource.IsLoadAsyncComplete(m_useAssetBundle))
				{
					resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_loadedResource = m_loadedAssetBundle.LoadAsset(resource.m_path);
				}
				else 
				{
					resource.m_loadedResource = Resources.Load(m_packPath + resource.m_path);
				}

				resource.ClearAsyncRequests();
			}
		}

		public override void LoadResourceByIdx(int resourceIdx)
		{
			LoadResourceByIdxBase(resourceIdx);
		}

		public override void LoadResource(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			LoadResourceByIdxBase(resourceIdx);
		}

		/// <summary>
		/// The parent is loaded with the untyped LoadParentResource, while the item's own fallback
		/// load uses T1.
		/// </summary>
		protected void LoadResourceByIdxBase<T1>(int resourceIdx) where T1 : UnityEngine.Object
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_containsSubassets && m_parentResources[resource.m_parentResourceIdx].m_loadedResource == null)
			{
				LoadParentResource(resource.m_parentResourceIdx);
			}

			if(resource.m_loadedResource == null)
			{
				if(resource.IsLoadAsyncComplete(m_useAssetBundle))
				{
					resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_loadedResource = m_loadedAssetBundle.LoadAsset<T1>(resource.m_path);
				}
				else {
					resource.m_loadedResource = Resources.Load<T1>(m_packPath + resource.m_path);
				}

				resource.ClearAsyncRequests();
			}
		}

		public override void LoadResourceByIdx<T1>(int resourceIdx)
		{
			LoadResourceByIdxBase<T1>(resourceIdx);
		}

		public override void LoadResource<T1>(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			LoadResourceByIdxBase<T1>(resourceIdx);
		}


		/// <summary>
		/// Returns after advancing the parent, so the item's own request never starts while its
		/// parent is pending; repeated calls are needed until both are done.
		/// </summary>
		protected void LoadResourceAsyncByIdxBase(int resourceIdx)
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_containsSubassets && m_parentResources[resource.m_parentResourceIdx].m_loadedResource == null)
			{
				LoadParentResourceAsync(resource.m_parentResourceIdx);
				return;
			}

			if(resource.m_loadedResource == null)
			{	
				if(resource.WasLoadAsyncStarted(m_useAssetBundle))
				{
					if(resource.IsStartedLoadAsyncComplete(m_useAssetBundle))
					{
						resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
					}
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_assetBundleRequest = m_loadedAssetBundle.LoadAssetAsync(resource.m_path);
				}
				else
				{
					resource.m_resourceRequest = Resources.LoadAsync(m_packPath + resource.m_path);
				}
			}
		}

		public override void LoadResourceAsyncByIdx(int resourceIdx)
		{
			LoadResourceAsyncByIdxBase(resourceIdx);
		}

		public override void LoadResourceAsync(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			LoadResourceAsyncByIdxBase(resourceIdx);
		}

		protected void LoadResourceAsyncByIdxBase<T1>(int resourceIdx) where T1 : UnityEngine.Object
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_containsSubassets && m_parentResources[resource.m_parentResourceIdx].m_loadedResource == null)
			{
				LoadParentResourceAsync<T1>(resource.m_parentResourceIdx);
				return;
			}

			if(resource.m_loadedResource == null)
			{	
				if(resource.WasLoadAsyncStarted(m_useAssetBundle))
				{
					if(resource.IsStartedLoadAsyncComplete(m_useAssetBundle))
					{
						resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
					}
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_assetBundleRequest = m_loadedAssetBundle.LoadAssetAsync<T1>(resource.m_path);
				}
				else
				{
					resource.m_resourceRequest = Resources.LoadAsync<T1> (m_packPath + resource.m_path);
				}
			}
		}

		public override void LoadResourceAsyncByIdx<T1>(int resourceIdx)
		{
			LoadResourceAsyncByIdxBase<T1>(resourceIdx);
		}

		public override void LoadResourceAsync<T1>(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			LoadResourceAsyncByIdxBase<T1>(resourceIdx);
		}

		/// <summary>
		/// Meant to be called repeatedly until everything is loaded. A parent shared by several
		/// items gets one request, since each later visit finds that request already started.
		/// </summary>
		public override void LoadAllResourcesAsync<T1>()
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				LoadMultipleResourceAsyncByIdx<T1>(i);
			}
		}

		public override void LoadAllResources<T1>()
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				LoadMultipleResourceByIdx<T1>(i);
			}
		}


		/// <summary>
		/// Iterates items, not parents, so a parent is visited once per sub-resource; the
		/// started-request check keeps that to a single request. A parent with no sub-resource
		/// entry is never loaded here.
		/// </summary>
		public void LoadAllParentResourcesAsync()
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				if(m_resources[i].m_containsSubassets)
				{
					LoadParentResourceAsync(m_resources[i].m_parentResourceIdx);
				}
			}
		}

		public void LoadAllParentResourcesAsync<T1>() where T1 : UnityEngine.Object
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				if(m_resources[i].m_containsSubassets)
				{
					LoadParentResourceAsync<T1>(m_resources[i].m_parentResourceIdx);
				}
			}
		}
	}


	public abstract partial class TResourcePack<T> : IResourcePack where T : ResourcePackItem, new()
	{
		/// <summary>
		/// Items of the pack; positions in this array are the indices every ByIdx method takes.
		/// </summary>
		public T[] m_resources;

		/// <summary>
		/// Maps each item's m_id to its position in m_resources; filled by Init.
		/// </summary>
		protected Dictionary<int, int> m_idToIdxDictionnary;


		protected TResourcePack()
		{
		}


		/// <summary>
		/// Builds the id map once, only while the field is null. The walk runs from the end, so for
		/// duplicate ids the lowest index wins: with ids {5, 7, 5}, id 5 maps to 0. Throws if
		/// m_resources is null.
		/// </summary>
		public override void Init()
		{
			if(m_idToIdxDictionnary == null)
			{
				m_idToIdxDictionnary = new Dictionary<int, int>(m_resources.Length);

				for(int i = m_resources.Length - 1; i > -1; i--)
				{
					m_idToIdxDictionnary[m_resources[i].m_id] = i;
				}
			}
		}


		void OnDestroy()
		{
			OnDestroyCommon();
		}

		/// <summary>
		/// Nulls every array slot before dropping the array and the map; the derived pack's
		/// OnDestroy also calls this.
		/// </summary>
		protected void OnDestroyCommon()
		{
			if(m_resources != null)
			{
				Array.Clear(m_resources, 0, m_resources.Length);
				m_resources = null;
			}

			if(m_idToIdxDictionnary != null)
			{
				m_idToIdxDictionnary.Clear();
				m_idToIdxDictionnary = null;
			}
		}


		public override int GetResourcesCnt()
		{
			return m_resources.Length;
		}

		public override int GetResourceID(int resourceIdx)
		{
			return m_resources[resourceIdx].m_id;
		}

		public override T1 GetResourceByIdx<T1>(int resourceIdx)
		{
			return GetResourceByIdxBase<T1>(resourceIdx);
		}

		public override T1 GetResource<T1>(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];
			return GetResourceByIdxBase<T1>(resourceIdx);
		}

		/// <summary>
		/// Returns the cached object, or loads it now: a completed async request is used first,
		/// otherwise a synchronous load from the bundle or from Resources, and then the request is
		/// cleared. A missing asset leaves null, so the next call tries again.
		/// </summary>
		protected UnityEngine.Object GetResourceByIdxBase(int resourceIdx)
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_loadedResource == null)
			{
				if(resource.IsLoadAsyncComplete(m_useAssetBundle))
				{
					resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_loadedResource = m_loadedAssetBundle.LoadAsset(resource.m_path);
				}
				else 
				{
					resource.m_loadedResource = Resources.Load(m_packPath + resource.m_path);
				}

				resource.ClearAsyncRequests();
			}

			return resource.m_loadedResource;
		}

		/// <summary>
		/// Loads as T1 and then casts with as, so an item already cached as another type gives
		/// null.
		/// </summary>
		protected T1 GetResourceByIdxBase<T1>(int resourceIdx) where T1 : UnityEngine.Object
		{
			LoadResourceByIdxBase<T1>(resourceIdx);
			return m_resources[resourceIdx].m_loadedResource as T1;
		}

		public override UnityEngine.Object GetResourceByIdx(int resourceIdx)
		{
			return GetResourceByIdxBase(resourceIdx);
		}

		public override UnityEngine.Object GetResource(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];
			return GetResourceByIdxBase(resourceIdx);
		}


		/// <summary>
		/// Typed synchronous load. It is public here, while the derived pack hides it with its own
		/// protected version that also loads parents.
		/// </summary>
		public void LoadResourceByIdxBase<T1>(int resourceIdx) where T1 : UnityEngine.Object
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_loadedResource == null)
			{
				if(resource.IsLoadAsyncComplete(m_useAssetBundle))
				{
					resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_loadedResource = m_loadedAssetBundle.LoadAsset<T1>(resource.m_path);
				}
				else 
				{
					resource.m_loadedResource = Resources.Load<T1>(m_packPath + resource.m_path);
				}

				if(resource.m_assetBundleRequest != null)
				{
					resource.m_assetBundleRequest = null;
				}
			}
		}

		public override void LoadResourceByIdx<T1>(int resourceIdx)
		{
			LoadResourceByIdxBase<T1>(resourceIdx);
		}

		public override void LoadResource<T1>(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];
			LoadResourceByIdxBase<T1>(resourceIdx);
		}


		/// <summary>
		/// Polling async load: the first call starts a typed request, and later calls store the
		/// result once the request completes.
		/// </summary>
		protected void LoadResourceAsyncByIdxBase<T1>(int resourceIdx) where T1 : UnityEngine.Object
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_loadedResource == null)
			{	
				if(resource.WasLoadAsyncStarted(m_useAssetBundle))
				{
					if(resource.IsStartedLoadAsyncComplete(m_useAssetBundle))
					{
						resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
					}
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_assetBundleRequest = m_loadedAssetBundle.LoadAssetAsync<T1>(resource.m_path);
				}
				else
				{
					resource.m_resourceRequest = Resources.LoadAsync<T1> (m_packPath + resource.m_path);
				}
			}
		}

		public override void LoadResourceAsyncByIdx<T1>(int resourceIdx)
		{
			LoadResourceAsyncByIdxBase<T1>(resourceIdx);
		}

		public override void LoadResourceAsync<T1>(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];
			LoadResourceAsyncByIdxBase<T1>(resourceIdx);
		}


		/// <summary>
		/// Loads the item's GameObject and caches its T1 component instead of the object itself. If
		/// the object has no T1, GetComponent returns null and the item stays unloaded, so every
		/// call loads it again.
		/// </summary>
		public void LoadComponentResourceByIdx<T1>(int resourceIdx) where T1 : UnityEngine.Component
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_loadedResource == null)
			{
				if(resource.IsLoadAsyncComplete(m_useAssetBundle))
				{
					GameObject loadedObject = resource.GetAsyncLoadedAsset(m_useAssetBundle) as GameObject;
					resource.m_loadedResource = loadedObject.GetComponent<T1>();
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					var loadedObject = m_loadedAssetBundle.LoadAsset<GameObject>(resource.m_path);
					resource.m_loadedResource = loadedObject.GetComponent<T1>();
				}
				else 
				{
					GameObject loadedObject = Resources.Load<GameObject>(m_packPath + resource.m_path);
					resource.m_loadedResource = loadedObject.GetComponent<T1>();
				}

				resource.ClearAsyncRequests();
			}
		}

		public void LoadComponentResource<T1>(int resourceID) where T1 : UnityEngine.Component
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];
			LoadComponentResourceByIdx<T1>(resourceIdx);
		}


		/// <summary>
		/// With an asset bundle, this loads the GameObject synchronously in the same call; only the
		/// Resources branch starts a request, which a later call collects.
		/// </summary>
		public void LoadComponentResourceAsyncByIdx<T1>(int resourceIdx) where T1 : UnityEngine.Component
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_loadedResource == null)
			{	
				if(resource.WasLoadAsyncStarted(m_useAssetBundle))
				{
					if(resource.IsStartedLoadAsyncComplete(m_useAssetBundle))
					{
						GameObject loadedObject = resource.GetAsyncLoadedAsset(m_useAssetBundle) as GameObject;
						resource.m_loadedResource = loadedObject.GetComponent<T1>();
					}
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					var loadedObject = m_loadedAssetBundle.LoadAsset<GameObject>(resource.m_path);
					resource.m_loadedResource = loadedObject.GetComponent<T1>();
				}
				else
				{
					// Requested as a GameObject so that a later call can read its T1 component
					// from the result.
					resource.m_resourceRequest = Resources.LoadAsync<GameObject> (m_packPath + resource.m_path);
				}
			}
		}

		public void LoadComponentResourceAsync<T1>(int resourceID) where T1 : UnityEngine.Component
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];
			LoadComponentResourceAsyncByIdx<T1>(resourceIdx);
		}


		protected void LoadResourceByIdxBase(int resourceIdx)
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_loadedResource == null)
			{
				if(resource.IsLoadAsyncComplete(m_useAssetBundle))
				{
					resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_loadedResource = m_loadedAssetBundle.LoadAsset(resource.m_path);
				}
				else 
				{
					resource.m_loadedResource = Resources.Load(m_packPath + resource.m_path);
				}

				resource.ClearAsyncRequests();
			}
		}

		public override void LoadResourceByIdx(int resourceIdx)
		{
			LoadResourceByIdxBase(resourceIdx);
		}

		/// <summary>
		/// Goes through the virtual LoadResourceByIdx, so a subclass override applies here too.
		/// </summary>
		public override void LoadResource(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			LoadResourceByIdx(resourceIdx);
		}


		/// <summary>
		/// Untyped polling load; the request is cleared only after its result has been taken.
		/// </summary>
		protected void LoadResourceAsyncByIdxBase(int resourceIdx)
		{
			T resource = m_resources[resourceIdx];

			if(resource.m_loadedResource == null)
			{	
				if(resource.WasLoadAsyncStarted(m_useAssetBundle))
				{
					if(resource.IsStartedLoadAsyncComplete(m_useAssetBundle))
					{
						resource.m_loadedResource = resource.GetAsyncLoadedAsset(m_useAssetBundle);
						resource.ClearAsyncRequests();
					}
				}
				else if(m_useAssetBundle)
				{
					if(m_loadedAssetBundle == null)
					{
						m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_packPath);
					}
					resource.m_assetBundleRequest = m_loadedAssetBundle.LoadAssetAsync(resource.m_path);
				}
				else
				{
					resource.m_resourceRequest = Resources.LoadAsync(m_packPath + resource.m_path);
				}
			}
		}

		public override void LoadResourceAsyncByIdx(int resourceIdx)
		{
			LoadResourceAsyncByIdxBase(resourceIdx);
		}

		public override void LoadResourceAsync(int resourceID)
		{
			int resourceIdx = m_idToIdxDictionnary[resourceID];

			LoadResourceAsyncByIdxBase(resourceIdx);
		}

		/// <summary>
		/// Starts or advances every item's request; call it repeatedly until AreAllResourcesLoaded
		/// returns true.
		/// </summary>
		public override void LoadAllResourcesAsync()
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				LoadResourceAsyncByIdx(i);
			}
		}

		public override void LoadAllResources()
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				LoadResourceByIdx(i);
			}
		}


		public override void LoadAllResourcesAsync<T1>()
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				LoadResourceAsyncByIdx<T1>(i);
			}
		}

		public override void LoadAllResources<T1>()
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				LoadResourceByIdx<T1>(i);
			}
		}


		/// <summary>
		/// Returns true for an empty pack. Only cached objects count, so a request that has
		/// finished but has not been collected yet still counts as unloaded.
		/// </summary>
		public override bool AreAllResourcesLoaded()
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				if(m_resources[i].m_loadedResource == null)
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// Linear scan on m_id; it works before Init and returns false instead of throwing for an
		/// unknown id.
		/// </summary>
		public override bool ContainsResource(int resourceId)
		{
			for(int i = m_resources.Length - 1; i > -1; i--)
			{
				if(m_resources[i].m_id == resourceId)
				{
					return true;
				}
			}
			return false;
		}
	}


	/// <summary>
	/// Settings for one pack: its path, the pack instance, the packs that depend on it, and its
	/// preload type and scene ids.
	/// </summary>
	[Serializable]
	public class ResourcePackInfo
	{
		/// <summary>
		/// True only when the dependant array exists and has at least one entry.
		/// </summary>
		public bool HasDependantResources { get { return m_dependantResourcesToLoad != null && m_dependantResourcesToLoad.Length > 0; } }

		public string m_resourcePackPath;
		public IResourcePack m_resourcePack;

		public DependantResourcesPack[] m_dependantResourcesToLoad;

		public PreloadType m_preloadResource;
		public int[] m_preloadScenesIDs;


		/// <summary>
		/// Treats a null array as zero entries.
		/// </summary>
		public int GetDependantResourcesCnt()
		{
			if(m_dependantResourcesToLoad == null)
			{
				return 0;
			}
			return m_dependantResourcesToLoad.Length;
		}
	}
}
