/*
 * Groups several resource packs in one ScriptableObject and routes each request to the pack that
 * owns a resource ID. Init loads any missing pack from Resources by its path and initializes it.
 * It then fills an ID-to-pack-index dictionary and initializes the containers of dependent packs
 * as well. GetResource, LoadResourceAsync and GetPoolableResource index that dictionary, so Init
 * must run before them. Loading one resource first loads the dependent resources listed for its
 * pack. The preload methods and AreAllResourcesLoaded select packs whose preload scene list
 * contains the given level ID.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityCustom
{
	public class ResourcePackContainer : ScriptableObject
	{
		#region PUBLIC_ATTRIBUTES
		//List of the pack of res/resource.
		public ResourcePackInfo[] m_resourcesPack = null;
		#endregion

		#region PROTECTED_ATTRIBUTES
		//Correpondance dictionnary between a resource ID and its index in the resource pack.
		protected Dictionary<int, int> m_idToPackIdxDictionnary = null;
		#endregion
		
		#region METHODS
		/// <summary>
		/// Packs are walked from last to first and the dictionary is written with the indexer, so a
		/// duplicate ID maps to the lowest pack index. For example, if ID 7 is in packs 0 and 2, it
		/// maps to 0.
		/// </summary>
		public void Init()
		{
			// The dictionary exists before any dependency is initialized, so a container reached
			// again through a dependency chain returns at once instead of recursing.
			if(m_idToPackIdxDictionnary == null)
			{
				m_idToPackIdxDictionnary = new Dictionary<int, int>(m_resourcesPack.Length);
				
				//Create the init of each resource package.
				for(int i = m_resourcesPack.Length - 1; i > -1; --i)
				{
					IResourcePack currentPack = m_resourcesPack[i].m_resourcePack;
					if(currentPack == null)
					{
						// The loaded pack is stored back so that preload and load calls can use
						// m_resourcePack directly without going through Resources again.
						currentPack = Resources.Load<IResourcePack>(m_resourcesPack[i].m_resourcePackPath);
						m_resourcesPack[i].m_resourcePack = currentPack;
					}
					currentPack.Init();
					
					//Create the correpondance dictionnary.
					for(int j = currentPack.GetResourcesCnt() - 1; j > -1; --j)
					{
						m_idToPackIdxDictionnary[currentPack.GetResourceID(j)] = i;
					}
					
					//Init subsequent package if needed.
					for(int k = m_resourcesPack[i].GetDependantResourcesCnt() - 1; k > -1; --k)
					{
						// Each dependent container runs its own Init, and its guard keeps this to
						// one pass per container.
						m_resourcesPack[i].m_dependantResourcesToLoad[k].m_resourcePackContainer.Init();
					}
				}
			}
		}
		
		/// <summary>
		/// Array.Clear sets every slot to null before the array itself is released, and the
		/// dictionary is emptied the same way.
		/// </summary>
		public void OnDestroy()
		{
			if(m_resourcesPack != null)
			{
				System.Array.Clear(m_resourcesPack, 0, m_resourcesPack.Length);
				m_resourcesPack = null;
			}
			
			if(m_idToPackIdxDictionnary != null)
			{
				m_idToPackIdxDictionnary.Clear();
				m_idToPackIdxDictionnary = null;
			}
		}
		
		/// <summary>
		/// Only packs whose preload type is not NONE and whose m_preloadScenesIDs contains levelID
		/// are acted on. ASYNC packs start an async load of every index and IMMEDIATE packs load
		/// every index synchronously. PRELOAD_DEPENDENT_RESOURCES_ASYNC packs load only their
		/// dependents, not their own resources.
		/// </summary>
		public void TryPreloadResources(int levelID)
		{
			for(int i = m_resourcesPack.Length - 1; i > -1; --i)
			{
				if(m_resourcesPack[i].m_preloadResource == PreloadType.NONE)
				{
					continue;
				}
				
				// Array.IndexOf returns -1 when levelID is absent. For example, scenes {2, 5} with
				// level 5 give index 1, so the pack is preloaded.
				int preloadIdx = System.Array.IndexOf(m_resourcesPack[i].m_preloadScenesIDs, levelID);
				if(preloadIdx > -1)
				{
					if(m_resourcesPack[i].m_preloadResource == PreloadType.ASYNC)
					{
						IResourcePack currentPack = m_resourcesPack[i].m_resourcePack;
						for(int j = currentPack.GetResourcesCnt() - 1; j > -1; --j)
						{
							currentPack.LoadResourceAsyncByIdx(j);
						}
					}
					else if(m_resourcesPack[i].m_preloadResource == PreloadType.IMMEDIATE)
					{
						IResourcePack currentPack = m_resourcesPack[i].m_resourcePack;
						for(int j = currentPack.GetResourcesCnt() - 1; j > -1; --j)
						{
							currentPack.LoadResourceByIdx(j);
						}
					}
					else if(m_resourcesPack[i].m_preloadResource == PreloadType.PRELOAD_DEPENDENT_RESOURCES_ASYNC)
					{
						for(int j = m_resourcesPack[i].GetDependantResourcesCnt() - 1; j > -1; --j)
						{
							DependantResourcesPack currentDependentRes = m_resourcesPack[i].m_dependantResourcesToLoad[j];
							// A negative dependent ID means the whole dependent container is
							// loaded, not a single resource.
							if(currentDependentRes.m_resourceId < 0)
							{
								currentDependentRes.m_resourcePackContainer.LoadAllResourcesAsync();
							}
							else
							{
								currentDependentRes.m_resourcePackContainer.LoadResourceAsync(currentDependentRes.m_resourceId);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Selects packs exactly like TryPreloadResources, except that IMMEDIATE packs are also
		/// loaded asynchronously here.
		/// </summary>
		public void TryPreloadResourcesAsync(int levelID)
		{
			for(int i = m_resourcesPack.Length - 1; i > -1; --i)
			{
				if(m_resourcesPack[i].m_preloadResource == PreloadType.NONE)
				{
					continue;
				}
				
				int preloadIdx = System.Array.IndexOf(m_resourcesPack[i].m_preloadScenesIDs, levelID);
				if(preloadIdx > -1)
				{
					if(m_resourcesPack[i].m_preloadResource == PreloadType.ASYNC
						|| m_resourcesPack[i].m_preloadResource == PreloadType.IMMEDIATE)
					{
						IResourcePack currentPack = m_resourcesPack[i].m_resourcePack;
						for(int j = currentPack.GetResourcesCnt() - 1; j > -1; --j)
						{
							currentPack.LoadResourceAsyncByIdx(j);
						}
					}
					else if(m_resourcesPack[i].m_preloadResource == PreloadType.PRELOAD_DEPENDENT_RESOURCES_ASYNC)
					{
						for(int j = m_resourcesPack[i].GetDependantResourcesCnt() - 1; j > -1; --j)
						{
							DependantResourcesPack currentDependentRes = m_resourcesPack[i].m_dependantResourcesToLoad[j];
							if(currentDependentRes.m_resourceId < 0)
							{
								currentDependentRes.m_resourcePackContainer.LoadAllResourcesAsync();
							}
							else
							{
								currentDependentRes.m_resourcePackContainer.LoadResourceAsync(currentDependentRes.m_resourceId);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The Dictionary indexer throws KeyNotFoundException for an ID that no pack registered
		/// during Init.
		/// </summary>
		public T GetResource<T>(int resourceID) where T : Object
		{
			int packIdx = m_idToPackIdxDictionnary[resourceID];
			return m_resourcesPack[packIdx].m_resourcePack.GetResource<T>(resourceID);
		}
		
		/// <summary>
		/// With a single pack, the dictionary lookup is skipped, so the ID is passed straight to
		/// that pack. Dependent resources are loaded synchronously before the requested resource.
		/// </summary>
		public void LoadResource(int resourceID)
		{
			ResourcePackInfo info = null;
			if(m_resourcesPack.Length == 1)
			{
				info = m_resourcesPack[0];
			}
			else
			{
				int packIdx = m_idToPackIdxDictionnary[resourceID];
				info = m_resourcesPack[packIdx];
			}
			LoadDependantResources(info);
			info.m_resourcePack.LoadResource(resourceID);
		}
		
		/// <summary>
		/// Same pack selection and dependency order as the non-generic LoadResource, with the type
		/// passed on to the pack.
		/// </summary>
		public void LoadResource<T>(int resourceID) where T : Object
		{
			ResourcePackInfo info = null;
			if(m_resourcesPack.Length == 1)
			{
				info = m_resourcesPack[0];
			}
			else
			{
				int packIdx = m_idToPackIdxDictionnary[resourceID];
				info = m_resourcesPack[packIdx];
			}
			LoadDependantResources(info);
			info.m_resourcePack.LoadResource<T>(resourceID);
		}
		
		/// <summary>
		/// A negative ID loads everything in the dependent container. Otherwise that container's
		/// LoadResource runs, which loads its own dependents first, so chains of dependencies are
		/// followed.
		/// </summary>
		private void LoadDependantResources(ResourcePackInfo resourcePackInfo)
		{
			for(int i = resourcePackInfo.GetDependantResourcesCnt() - 1; i > -1; --i)
			{
				DependantResourcesPack currentDependentRes = resourcePackInfo.m_dependantResourcesToLoad[i];
				if(currentDependentRes.m_resourceId < 0)
				{
					currentDependentRes.m_resourcePackContainer.LoadAllResources();
				}
				else
				{
					currentDependentRes.m_resourcePackContainer.LoadResource(currentDependentRes.m_resourceId);
				}
			}
		}
		
		/// <summary>
		/// Unlike the synchronous version, there is no single-pack shortcut, so the ID must be in
		/// the dictionary.
		/// </summary>
		public void LoadResourceAsync(int resourceID)
		{
			int packIdx = m_idToPackIdxDictionnary[resourceID];
			ResourcePackInfo info = m_resourcesPack[packIdx];
			// When the pack has dependants they are started first, then the requested resource.
			if(info.HasDependantResources)
			{
				LoadDependantResourcesAsync(info);
				info.m_resourcePack.LoadResourceAsync(resourceID);
			}
			else
			{
				info.m_resourcePack.LoadResourceAsync(resourceID);
			}

		}
		
		/// <summary>
		/// Same lookup and ordering as LoadResourceAsync, with the type forwarded to the pack.
		/// </summary>
		public void LoadResourceAsync<T>(int resourceID) where T : Object
		{
			int packIdx = m_idToPackIdxDictionnary[resourceID];
			ResourcePackInfo info = m_resourcesPack[packIdx];
			if(info.HasDependantResources)
			{
				LoadDependantResourcesAsync(info);
				info.m_resourcePack.LoadResourceAsync<T>(resourceID);
			}
			else
			{
				info.m_resourcePack.LoadResourceAsync<T>(resourceID);
			}
		}
		
		/// <summary>
		/// Mirrors LoadDependantResources but starts asynchronous loads, so the dependents may
		/// still be loading when the requested resource starts.
		/// </summary>
		private void LoadDependantResourcesAsync(ResourcePackInfo resourcePackInfo)
		{
			for(int i = resourcePackInfo.GetDependantResourcesCnt() - 1; i > -1; --i)
			{
				DependantResourcesPack currentDependentRes = resourcePackInfo.m_dependantResourcesToLoad[i];
				if(currentDependentRes.m_resourceId < 0)
				{
					currentDependentRes.m_resourcePackContainer.LoadAllResourcesAsync();
				}
				else
				{
					currentDependentRes.m_resourcePackContainer.LoadResourceAsync(currentDependentRes.m_resourceId);
				}
			}
		}
		
		/// <summary>
		/// Loads every index of every pack synchronously. The dependent resources listed in
		/// ResourcePackInfo are not loaded here.
		/// </summary>
		public void LoadAllResources()
		{
			for(int i = m_resourcesPack.Length - 1; i > -1; --i)
			{
				IResourcePack currentPack = m_resourcesPack[i].m_resourcePack;
				for(int j = currentPack.GetResourcesCnt() - 1; j > -1; --j)
				{
					currentPack.LoadResourceByIdx(j);
				}
			}
		}
		
		public void LoadAllResourcesAsync()
		{
			for(int i = m_resourcesPack.Length - 1; i > -1; --i)
			{
				IResourcePack currentPack = m_resourcesPack[i].m_resourcePack;
				for(int j = currentPack.GetResourcesCnt() - 1; j > -1; --j)
				{
					currentPack.LoadResourceAsyncByIdx(j);
				}
			}
		}
		
		/// <summary>
		/// Only packs that the preload methods would select for levelID are checked. If no pack
		/// matches, the result is true.
		/// </summary>
		public bool AreAllResourcesLoaded(int levelID)
		{
			for(int i = m_resourcesPack.Length - 1; i > -1; --i)
			{
				if(m_resourcesPack[i].m_preloadResource == PreloadType.NONE)
				{
					continue;
				}
				
				int preloadIdx = System.Array.IndexOf(m_resourcesPack[i].m_preloadScenesIDs, levelID);
				if(preloadIdx > -1)
				{
					if(m_resourcesPack[i].m_resourcePack.AreAllResourcesLoaded() == false)
					{
						return false;
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Gets the amount of resource held in this container.
		/// </summary>
		/// <returns>The resources cnt.</returns>
		public int GetResourcesCnt()
		{
			int res = 0;
			for(int i = 0; i < m_resourcesPack.Length; ++i)
			{
				// Counts are summed per pack, so an ID that appears in two packs is counted twice.
				res += m_resourcesPack[i].m_resourcePack.GetResourcesCnt();
			}
			return res;
		}
		
		/// <summary>
		/// The owning pack must be a GameobjectResourcePack. Its GetResource supplies the starting
		/// and maximum pool sizes through the out parameters.
		/// </summary>
		public GameObject GetPoolableResource(int resourceID, out int startPoolSize, out int maxPoolSize)
		{
			int packIdx = m_idToPackIdxDictionnary[resourceID];
			GameobjectResourcePack pack = m_resourcesPack[packIdx].m_resourcePack as GameobjectResourcePack;
			return pack.GetResource(resourceID, out startPoolSize, out maxPoolSize);
		}
		#endregion

		#region DEBUG
		/// <summary>
		/// Asks each pack through ContainsResource rather than the dictionary, and returns on the
		/// first pack that holds the ID.
		/// </summary>
		public bool IsResourceInPackContainer(int resourceId)
		{
			for(int i = 0; i < m_resourcesPack.Length; ++i)
			{
				if(m_resourcesPack[i].m_resourcePack.ContainsResource(resourceId) == true)
				{
					return true;
				}
			}
			return false;
		}
		
		#endregion
	}
}
