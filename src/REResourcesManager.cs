/*
 * Holds the serialized resource tables and factory centers for characters, level blocks,
 * decorations, sprites, collectibles, effects, audio and tutorials, and turns their paths into
 * loaded objects on demand. Each nested list's Init maps IDs to array slots. Its load methods then
 * resolve an entry: they use a started asset-bundle request if it already has an asset, otherwise
 * they call Resources.Load on the same path. The result is cached on the entry so later calls
 * return it directly. Init runs once per scene, guarded by a flag that OnLevelLoaded clears. In
 * game mode it also preloads collectible paths and all level and decoration blocks synchronously.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityCustom;
using UnityCustom.ResourcesManagement.Factories;

public class REResourcesManager : Singleton<REResourcesManager>
{
	/// <summary>
	/// Entry for one level-block prefab: loadedResource holds the prefab and levelBlockInfo caches
	/// its RELevelBlockInfo component.
	/// </summary>
	[Serializable]
	public class LevelBlockResourceInfo : ResourceInfo
	{
		/// <summary>
		/// Runtime-only cache, null until the prefab is first resolved by one of the load methods
		/// below.
		/// </summary>
		[NonSerialized]
		public RELevelBlockInfo levelBlockInfo;

		/// <summary>
		/// Key that Init maps to this entry's array index; it must be unique within the list.
		/// </summary>
		public int m_blockID;
	}

	[Serializable]
	public class LevelBlockResourceInfoList : TResourceInfoList <LevelBlockResourceInfo>
	{
		/// <summary>
		/// Maps block ID to index into m_resourcesInfo. It is null until Init runs, and every
		/// ID-based method dereferences it, so Init must be called first.
		/// </summary>
		private Dictionary<int, int> m_idToIdxDictionnary;

		/// <summary>
		/// Builds the map only once; later calls do nothing. Dictionary.Add throws on a repeated
		/// key, so two entries sharing an m_blockID stop Init partway. Example: entries with IDs 7
		/// and 3 give 7→0 and 3→1.
		/// </summary>
		public void Init()
		{
			if (m_idToIdxDictionnary == null)
			{
				m_idToIdxDictionnary = new Dictionary<int, int>();
				for (int i = 0; i < m_resourcesInfo.Length; i++)
				{
					m_idToIdxDictionnary.Add(m_resourcesInfo[i].m_blockID, i);				
				}
			}
		}

		/// <summary>
		/// Loads on the first call and returns the cached component afterwards. An unknown ID
		/// throws KeyNotFoundException from the dictionary lookup. If neither the request nor
		/// Resources yields a prefab, loadedResource stays null and the GetComponent call throws.
		/// </summary>
		public RELevelBlockInfo GetLevelBlockInfo(int blockID)
		{
			LevelBlockResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[blockID]];
			if (resourceInfo.loadedResource == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.loadedResource = resourceInfo.m_resourceRequest.asset as GameObject;
				}
				else
				{
					resourceInfo.loadedResource = Resources.Load<GameObject>(resourceInfo.resourcePath);
				}
				resourceInfo.levelBlockInfo = resourceInfo.loadedResource.GetComponent<RELevelBlockInfo>();	
			}
			return resourceInfo.levelBlockInfo;
		}

		/// <summary>
		/// Same resolution as GetLevelBlockInfo without a return value, so a later
		/// GetLevelBlockInfo finds the component already cached.
		/// </summary>
		public void LoadLevelBlockInfo(int blockID)
		{
			LevelBlockResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[blockID]];
			if (resourceInfo.loadedResource == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.loadedResource = resourceInfo.m_resourceRequest.asset as GameObject;
				}
				else
				{
					resourceInfo.loadedResource = Resources.Load<GameObject>(resourceInfo.resourcePath);
				}
				resourceInfo.levelBlockInfo = resourceInfo.loadedResource.GetComponent<RELevelBlockInfo>();	
			}
		}

		/// <summary>
		/// Walks the array by position, so it works without Init; entries already loaded are
		/// skipped. Everything is loaded synchronously within this call, and the order has no
		/// effect since entries are independent.
		/// </summary>
		public void LoadAll()
		{
			for (int i = m_resourcesInfo.Length - 1; i > -1; i--)
			{
				LevelBlockResourceInfo resourceInfo = m_resourcesInfo[i];
				if (resourceInfo.loadedResource == null)
				{
					if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
					{
						resourceInfo.loadedResource = resourceInfo.m_resourceRequest.asset as GameObject;
					}
					else
					{
						resourceInfo.loadedResource = Resources.Load<GameObject>(resourceInfo.resourcePath);
					}
					resourceInfo.levelBlockInfo = resourceInfo.loadedResource.GetComponent<RELevelBlockInfo>();	
				}
			}
		}

		/// <summary>
		/// Only starts the bundle load and stores the request on the entry. The asset is picked up
		/// by the next Get or Load call for this ID. The bundle is fetched from AssetBundlesManager
		/// on first use and kept in m_loadedAssetBundle for later requests in this list. A second
		/// call before the prefab is resolved replaces the earlier request.
		/// </summary>
		public void LoadLevelBlockAsync(int blockID)
		{
			LevelBlockResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[blockID]];
			if (resourceInfo.loadedResource == null)
			{
				if (m_loadedAssetBundle == null)
				{
					m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_assetBundleName);
				}
				resourceInfo.m_resourceRequest = m_loadedAssetBundle.LoadAssetAsync(resourceInfo.resourcePath, typeof(GameObject));	
			}
		}
	}

	/// <summary>
	/// Entry for one decoration-block prefab, caching its REDecorationBlockInfo component next to
	/// the prefab.
	/// </summary>
	[Serializable]
	public class DecorationBlockResourceInfo : ResourceInfo
	{
		[NonSerialized]
		public REDecorationBlockInfo decorationBlockInfo;

		public int m_blockID;
	}

	[Serializable]
	public class DecorationBlockResourceInfoList : TResourceInfoList <DecorationBlockResourceInfo>
	{
		/// <summary>
		/// ID-to-index map keyed by m_blockID, built by Init and required by every ID-based method
		/// here.
		/// </summary>
		private Dictionary<int, int> m_idToIdxDictionnary;


		public void Init()
		{
			if (m_idToIdxDictionnary == null)
			{
				m_idToIdxDictionnary = new Dictionary<int, int>();
				for (int i = 0; i < m_resourcesInfo.Length; i++)
				{
					m_idToIdxDictionnary.Add(m_resourcesInfo[i].m_blockID, i);				
				}
			}
		}

		/// <summary>
		/// After resolving, it drops the request reference. The request is not consulted again
		/// while loadedResource is non-null. An unknown ID throws KeyNotFoundException.
		/// </summary>
		public REDecorationBlockInfo GetDecorationBlockInfo(int blockID)
		{
			DecorationBlockResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[blockID]];
			if (resourceInfo.loadedResource == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.loadedResource = resourceInfo.m_resourceRequest.asset as GameObject;
				}
				else
				{
					resourceInfo.loadedResource = Resources.Load<GameObject>(resourceInfo.resourcePath);
				}
				resourceInfo.m_resourceRequest = null;
				resourceInfo.decorationBlockInfo = resourceInfo.loadedResource.GetComponent<REDecorationBlockInfo>();	
			}
			return resourceInfo.decorationBlockInfo;
		}

		/// <summary>
		/// Behaves exactly like GetDecorationBlockInfo: it loads on the first call and returns the
		/// cached component.
		/// </summary>
		public REDecorationBlockInfo LoadDecorationBlockInfo(int blockID)
		{
			DecorationBlockResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[blockID]];
			if (resourceInfo.loadedResource == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.loadedResource = resourceInfo.m_resourceRequest.asset as GameObject;
				}
				else
				{
					resourceInfo.loadedResource = Resources.Load<GameObject>(resourceInfo.resourcePath);
				}
				resourceInfo.m_resourceRequest = null;
				resourceInfo.decorationBlockInfo = resourceInfo.loadedResource.GetComponent<REDecorationBlockInfo>();	
			}
			return resourceInfo.decorationBlockInfo;
		}

		/// <summary>
		/// Synchronous preload of every entry by array index, so it does not need Init; the request
		/// reference is left on the entry.
		/// </summary>
		public void LoadAll()
		{
			for (int i = m_resourcesInfo.Length - 1; i > -1; i--)
			{
				DecorationBlockResourceInfo resourceInfo = m_resourcesInfo[i];
				if (resourceInfo.loadedResource == null)
				{					
					if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
					{
						resourceInfo.loadedResource = resourceInfo.m_resourceRequest.asset as GameObject;
					}
					else
					{
						resourceInfo.loadedResource = Resources.Load<GameObject>(resourceInfo.resourcePath);
					}
					resourceInfo.decorationBlockInfo = resourceInfo.loadedResource.GetComponent<REDecorationBlockInfo>();	
				}
			}
		}

		/// <summary>
		/// Starts a GameObject load from this list's bundle, fetching the bundle on first use; the
		/// result is picked up by a later Get or Load call.
		/// </summary>
		public void LoadDecorationBlockInfoAsync(int blockID)
		{
			DecorationBlockResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[blockID]];
			if (resourceInfo.loadedResource == null)
			{
				if (m_loadedAssetBundle == null)
				{
					m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_assetBundleName);
				}
				resourceInfo.m_resourceRequest = m_loadedAssetBundle.LoadAssetAsync(resourceInfo.resourcePath, typeof(GameObject));	
			}
		}
	}
	
	/// <summary>
	/// Sprite entry whose loaded asset is cached in sprite rather than loadedResource, so the
	/// checks below test sprite.
	/// </summary>
	[Serializable]
	public class SpriteResourceInfo : ResourceInfo
	{
		[NonSerialized]
		public Sprite sprite;

		public int m_spriteID;
	}

	[Serializable]
	public class SpriteResourceInfoList : TResourceInfoList <SpriteResourceInfo>
	{
		/// <summary>
		/// ID-to-index map keyed by m_spriteID; Init must run before any ID-based call.
		/// </summary>
		private Dictionary<int, int> m_idToIdxDictionnary;

		public void Init()
		{
			if (m_idToIdxDictionnary == null)
			{
				m_idToIdxDictionnary = new Dictionary<int, int>();
				for (int i = 0; i < m_resourcesInfo.Length; i++)
				{
					m_idToIdxDictionnary.Add(m_resourcesInfo[i].m_spriteID, i);				
				}
			}
		}

		/// <summary>
		/// Loads the sprite from the request's asset or with Resources.Load&lt;Sprite&gt;, then
		/// clears the request. If the asset is not a Sprite, the as-cast gives null and the next
		/// call falls back to Resources.Load.
		/// </summary>
		public Sprite GetSprite(int spriteID)
		{
			SpriteResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[spriteID]];
			if (resourceInfo.sprite == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.sprite = resourceInfo.m_resourceRequest.asset as Sprite;
				}
				else
				{
					resourceInfo.sprite = Resources.Load<Sprite>(resourceInfo.resourcePath);
				}
				resourceInfo.m_resourceRequest = null;				
			}
			return resourceInfo.sprite;
		}

		/// <summary>
		/// Requests the path as a Sprite from the list's bundle; poll with IsLoadedAsync or read
		/// with GetSprite.
		/// </summary>
		public void LoadSpriteAsync(int spriteID)
		{
			SpriteResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[spriteID]];
			if (resourceInfo.sprite == null)
			{
				if (m_loadedAssetBundle == null)
				{
					m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_assetBundleName);
				}
				resourceInfo.m_resourceRequest = m_loadedAssetBundle.LoadAssetAsync(resourceInfo.resourcePath, typeof(Sprite));	
			}
		}

		/// <summary>
		/// Returns true once the sprite is cached. It also returns true when the request reports
		/// isDone with an asset, and in that case it caches the sprite as a side effect. It is
		/// false while the load is running or when no request was started.
		/// </summary>
		public bool IsLoadedAsync(int spriteID)
		{
			SpriteResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[spriteID]];
			if (resourceInfo.sprite == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.isDone && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.sprite = resourceInfo.m_resourceRequest.asset as Sprite;
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Same check addressed by array index instead of ID, so it works without Init; an index
		/// outside the array throws IndexOutOfRangeException.
		/// </summary>
		public bool IsLoadedAsyncByIdx(int spriteIdx)
		{
			SpriteResourceInfo resourceInfo = m_resourcesInfo[spriteIdx];
			if (resourceInfo.sprite == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.isDone && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.sprite = resourceInfo.m_resourceRequest.asset as Sprite;
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}
	}
	
	/// <summary>
	/// Entry that caches a SpriteResourceHolder asset loaded from resourcePath.
	/// </summary>
	[Serializable]
	public class SpriteHolderResourceInfo : ResourceInfo
	{
		[NonSerialized]
		public SpriteResourceHolder spriteResourceHolder;

		public int m_spriteID;
	}

	[Serializable]
	public class SpriteHolderResourceInfoList : TResourceInfoList <SpriteHolderResourceInfo>
	{
		/// <summary>
		/// ID-to-index map keyed by m_spriteID; built by Init.
		/// </summary>
		private Dictionary<int, int> m_idToIdxDictionnary;

		public void Init()
		{
			if (m_idToIdxDictionnary == null)
			{
				m_idToIdxDictionnary = new Dictionary<int, int>();
				for (int i = 0; i < m_resourcesInfo.Length; i++)
				{
					m_idToIdxDictionnary.Add(m_resourcesInfo[i].m_spriteID, i);				
				}
			}
		}

		/// <summary>
		/// Returns the holder, loading it on the first call from the request's asset or from
		/// Resources, then clears the request.
		/// </summary>
		public SpriteResourceHolder GetSprite(int spriteID)
		{
			SpriteHolderResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[spriteID]];
			if (resourceInfo.spriteResourceHolder == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.spriteResourceHolder = resourceInfo.m_resourceRequest.asset as SpriteResourceHolder;
				}
				else
				{
					resourceInfo.spriteResourceHolder = Resources.Load<SpriteResourceHolder>(resourceInfo.resourcePath);
				}
				resourceInfo.m_resourceRequest = null;				
			}
			return resourceInfo.spriteResourceHolder;
		}

		/// <summary>
		/// Same loading as GetSprite without a return value, so a later GetSprite returns the
		/// cached holder.
		/// </summary>
		public void LoadSprite(int spriteID)
		{
			SpriteHolderResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[spriteID]];
			if (resourceInfo.spriteResourceHolder == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.spriteResourceHolder = resourceInfo.m_resourceRequest.asset as SpriteResourceHolder;
				}
				else
				{
					resourceInfo.spriteResourceHolder = Resources.Load<SpriteResourceHolder>(resourceInfo.resourcePath);
				}
				resourceInfo.m_resourceRequest = null;				
			}
		}

		public void LoadSpriteAsync(int spriteID)
		{
			SpriteHolderResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[spriteID]];
			if (resourceInfo.spriteResourceHolder == null)
			{
				if (m_loadedAssetBundle == null)
				{
					m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_assetBundleName);
				}
				resourceInfo.m_resourceRequest = m_loadedAssetBundle.LoadAssetAsync(resourceInfo.resourcePath, typeof(SpriteResourceHolder));	
			}
		}

		/// <summary>
		/// Does not test isDone. It reports true as soon as the request's asset is non-null and
		/// caches the holder then.
		/// </summary>
		public bool IsLoadedAsync(int spriteID)
		{
			SpriteHolderResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[spriteID]];
			if (resourceInfo.spriteResourceHolder == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.spriteResourceHolder = resourceInfo.m_resourceRequest.asset as SpriteResourceHolder;
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Index-addressed form of IsLoadedAsync; needs no Init.
		/// </summary>
		public bool IsLoadedAsyncByIdx(int spriteIdx)
		{
			SpriteHolderResourceInfo resourceInfo = m_resourcesInfo[spriteIdx];
			if (resourceInfo.spriteResourceHolder == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.spriteResourceHolder = resourceInfo.m_resourceRequest.asset as SpriteResourceHolder;
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Entry that caches an RETutorialPanelInfo asset.
	/// </summary>
	[Serializable]
	public class TutorialContentResourceInfo : ResourceInfo
	{
		[NonSerialized]
		public RETutorialPanelInfo panelInfo;

		public int m_infoID;
	}

	[Serializable]
	public class TutorialContentResourceInfoList : TResourceInfoList <TutorialContentResourceInfo>
	{
		/// <summary>
		/// ID-to-index map keyed by m_infoID; built by Init.
		/// </summary>
		private Dictionary<int, int> m_idToIdxDictionnary;

		public void Init()
		{
			if (m_idToIdxDictionnary == null)
			{
				m_idToIdxDictionnary = new Dictionary<int, int>();
				for (int i = 0; i < m_resourcesInfo.Length; i++)
				{
					m_idToIdxDictionnary.Add(m_resourcesInfo[i].m_infoID, i);				
				}
			}
		}

		/// <summary>
		/// Loads on the first call from the request's asset or Resources.Load, then clears the
		/// request and caches the panel info.
		/// </summary>
		public RETutorialPanelInfo GetTutorialPanelInfo(int panelInfoID)
		{
			TutorialContentResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[panelInfoID]];
			if (resourceInfo.panelInfo == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.panelInfo = resourceInfo.m_resourceRequest.asset as RETutorialPanelInfo;
				}
				else
				{
					resourceInfo.panelInfo = Resources.Load<RETutorialPanelInfo>(resourceInfo.resourcePath);
				}
				resourceInfo.m_resourceRequest = null;				
			}
			return resourceInfo.panelInfo;
		}

		/// <summary>
		/// Starts an async load of a tutorial panel asset; completion is polled
		/// with IsLoadedAsync.
		/// </summary>
		public void LoadTutorialPanelInfoAsync(int panelInfoID)
		{
			TutorialContentResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[panelInfoID]];
			if (resourceInfo.panelInfo == null)
			{
				if (m_loadedAssetBundle == null)
				{
					m_loadedAssetBundle = AssetBundlesManager.Instance.GetAssetBundle(m_assetBundleName);
				}
				resourceInfo.m_resourceRequest = m_loadedAssetBundle.LoadAssetAsync(resourceInfo.resourcePath, typeof(RETutorialPanelInfo));	
			}
		}

		/// <summary>
		/// True once the panel info is cached, or when the request has a non-null asset, which is
		/// cached here.
		/// </summary>
		public bool IsLoadedAsync(int panelInfoID)
		{
			TutorialContentResourceInfo resourceInfo = m_resourcesInfo[m_idToIdxDictionnary[panelInfoID]];
			if (resourceInfo.panelInfo == null)
			{
				if (resourceInfo.m_resourceRequest != null && resourceInfo.m_resourceRequest.asset != null)
				{
					resourceInfo.panelInfo = resourceInfo.m_resourceRequest.asset as RETutorialPanelInfo;
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Init calls Init on this center without a null check, so it must be assigned; only the ground
	/// and obstacle centers may be left empty.
	/// </summary>
	[Header("Characters")]
	public FactoryCenter m_charactersFactoryCenter;
	[Header("Level elements")]
	public REGroundBlockFactoryCenter m_groundBlockFactoryCenter;
	public REObstacleFactoryCenter m_obstacleFactoryCenter;
	public LevelBlockResourceInfoList m_levelBlocksGlobalInfos;
	public PoolableResourceInfoList m_landscapeChangeTriggerInfo;
	
	[Header("Decorations")]
	public DecorationBlockResourceInfoList m_decorationBlocksGlobalInfos;
	public PoolableResourceInfoList m_decorationBlocksInfos;
	public PoolableResourceInfoList m_decorationItemsInfos;
	public PoolableResourceInfoList m_decorationsSpritesInfos;
	
	[Header("Sprites")]
	public SpriteHolderResourceInfoList m_spriteHoldersResourcesInfo;

	[Header("Collectibles")]
	public PoolableResourceInfoList m_collectiblesInfos;
	public RECollectiblePathInfoResourcePack m_collectiblePathInfoPack;
	public PoolableResourceInfoList m_collectiblePaths;
	public PoolableResourceInfoList m_collectibleAdditionalPartsInfos;
	public IResourceFactory m_collectiblePathPartsFactory;
	public UnityCustom.ResourcePackContainer m_collectiblePathPartsMeshResources;

	[Header("FX")]	
	public PoolableResourceInfoList m_fxInfos;
	public PoolableResourceInfoList m_simpleShadowsInfos;
	public ResourceInfoList m_cameraFXInfos;

	[Header("Audio")]
	public UnityCustom.ResourcePackContainer m_audioClipsResources;

	[Header("Tutorials")]
	public ResourceInfoList m_tutorialPanels;
	public TutorialContentResourceInfoList m_tutorialContents;
	public TutorialContentResourceInfoList m_menuTutorialContents;

	[Header("UI")]
	public FactoryCenter m_uiItemsFactoryCenter;

	[Header("Level elements")]
	public FactoryCenter m_levelElementsFactoryCenter;

	[Header("Waterfall")]	
	public PoolableResourceInfoList m_waterfallFxInfos;
	
	/// <summary>
	/// Set by Init and cleared by OnLevelLoaded, so Init does its work only once per scene.
	/// </summary>
	protected bool m_wasInitThisScene = false;
	
	/// <summary>
	/// Drops the manager's references to its lists, packs and factories; Init cannot run usefully
	/// afterwards because it dereferences them.
	/// </summary>
	protected void OnDestroyCommon()
	{
		m_groundBlockFactoryCenter = null;
		m_charactersFactoryCenter = null;
		m_obstacleFactoryCenter = null;
		m_levelBlocksGlobalInfos = null;
		m_decorationBlocksInfos = null;
		m_decorationItemsInfos = null;
		m_decorationsSpritesInfos = null;
		m_spriteHoldersResourcesInfo = null;
		m_collectiblesInfos = null;
		m_collectiblePathInfoPack = null;
		m_collectiblePaths = null;
		m_collectibleAdditionalPartsInfos = null;
		m_fxInfos = null;
		m_simpleShadowsInfos = null;
		m_cameraFXInfos = null;
		m_landscapeChangeTriggerInfo = null;
		m_tutorialContents = null;
		m_tutorialPanels = null;
		m_menuTutorialContents = null;
		m_audioClipsResources = null;
		m_collectiblePathPartsFactory = null;
		m_collectiblePathPartsMeshResources = null;
		m_uiItemsFactoryCenter = null;
		m_waterfallFxInfos = null;
	}

	/// <summary>
	/// Re-arms Init for the next scene; the level argument is not used.
	/// </summary>
	public void OnLevelLoaded (int level)
	{
		m_wasInitThisScene = false;
	}
	
	/// <summary>
	/// Returns at once after the first call in a scene. Each nested list's ID map is built here, so
	/// ID lookups work only after this runs.
	/// </summary>
	public virtual void Init(bool isGame)
	{
		if (m_wasInitThisScene)
		{
			return;
		}		
		m_wasInitThisScene = true;

		// Registers this object as the singleton instance only when none is set yet.
		if (s_instance == null)
		{
			s_instance = this;
		}
		
		if (m_groundBlockFactoryCenter != null)
		{
			m_groundBlockFactoryCenter.Init();
		}
		if (m_obstacleFactoryCenter != null)
		{
			m_obstacleFactoryCenter.Init();
		}
		m_levelBlocksGlobalInfos.Init();
		m_decorationBlocksGlobalInfos.Init();
		m_spriteHoldersResourcesInfo.Init();
		
		m_tutorialContents.Init();
		m_menuTutorialContents.Init();
		m_audioClipsResources.Init();
		m_collectiblePathPartsMeshResources.Init();
		m_charactersFactoryCenter.Init();
		m_uiItemsFactoryCenter.Init();
		m_levelElementsFactoryCenter.Init();
		// The path pack is initialised here, before PreloadPathInfo reads it below.
		m_collectiblePathInfoPack.Init();

		// Game mode loads every collectible path and every level and decoration block
		// synchronously now, so later lookups hit the cache.
		if(isGame)
		{
			PreloadPathInfo();
			PreloadAllLevelAndDecoBlocksInfo();
		}
	}

	/// <summary>
	/// Starts preloading the audio clips and obstacle prefabs keyed by the target scene index.
	/// REScenesManager calls it before switching scenes and then polls AreAllAudioClipsLoaded.
	/// </summary>
	public virtual void OnSceneLoading(int levelID)
	{
		m_audioClipsResources.TryPreloadResources(levelID);		
		if (m_obstacleFactoryCenter != null)
		{
			m_obstacleFactoryCenter.GetPrefabPackContainer().TryPreloadResources(levelID);
		}
	}

	public void PreloadAllLevelAndDecoBlocksInfo()
	{
		m_levelBlocksGlobalInfos.LoadAll();
		m_decorationBlocksGlobalInfos.LoadAll();
	}

	public void PreloadAudioClipsAsync(int levelID)
	{
		m_audioClipsResources.TryPreloadResourcesAsync(levelID);		
	}
		
	public bool AreAllAudioClipsLoaded(int levelID)
	{
		return m_audioClipsResources.AreAllResourcesLoaded(levelID);		
	}

	public AudioClip GetAudioClip(int clipID)
	{
		return m_audioClipsResources.GetResource<AudioClip>(clipID);
	}

	/// <summary>
	/// Starts an async load for each clip ID without waiting; an empty array starts nothing.
	/// </summary>
	public void PreloadCharactersAudioClips(RECharacterSounds.SoundClipInfo[] soundClips)
	{
		for (int i = soundClips.Length - 1; i > -1; i--)
		{		
			m_audioClipsResources.LoadResourceAsync<AudioClip>(soundClips[i].m_clipID);
		}
	}

	/// <summary>
	/// Base version always returns null; it is virtual so a subclass can supply materials.
	/// </summary>
	public virtual Material GetCollectibleMaterial(int collectibleId)
	{
		return null;
	}
		
	/// <summary>
	/// Loads every path component in the pack by index, last to first.
	/// </summary>
	private void PreloadPathInfo()
	{
		for (int i = m_collectiblePathInfoPack.GetResourcesCnt() - 1; i > -1; i--)
		{
			m_collectiblePathInfoPack.LoadComponentResourceByIdx<RECollectiblePathInfo>(i);
		}
	}

	/// <summary>
	/// Picks a random path whose width fits a window just below maxWitdh, or returns null when none
	/// fits.
	/// </summary>
	public RECollectiblePathInfo GetRandomPathInfo(float maxWitdh, RELandscapeInfo currentLandscapeInfo, float maxDeltaWidth = 15.0f)
	{
		// With no allowed-ID list, the candidates are every path in the pack, addressed by index.
		// Otherwise only the listed IDs are candidates, addressed by ID.
		if (currentLandscapeInfo.m_allowedCollectiblePathsInfosIds == null || currentLandscapeInfo.m_allowedCollectiblePathsInfosIds.Length == 0)
		{
			int pathCnt = m_collectiblePathInfoPack.GetResourcesCnt();
			int pathIdx = UnityEngine.Random.Range(0, pathCnt);	
			// Starts at a random index and wraps with modulo so each candidate is tried once.
			// Example: with pathCnt 4 and pathIdx 2 it visits 2, 3, 0, 1. With zero candidates the
			// loop body never runs.
			for (int i = pathIdx; i < pathCnt + pathIdx; i++)
			{
				int idx = i % pathCnt;

				RECollectiblePathInfo pathInfo = m_collectiblePathInfoPack.GetResourceByIdx(idx) as RECollectiblePathInfo;
				// Accepts widths from maxWitdh - maxDeltaWidth up to maxWitdh. Example: maxWitdh
				// 20 with the default 15 accepts 5 through 20 and rejects 4 and 21.
				if (pathInfo.m_width <= maxWitdh && Mathf.Abs(pathInfo.m_width - maxWitdh) <= maxDeltaWidth)
				{
					return pathInfo;
				}
			}
		}
		else
		{
			int pathCnt = currentLandscapeInfo.m_allowedCollectiblePathsInfosIds.Length;
			int pathIdx = UnityEngine.Random.Range(0, pathCnt);	
			for (int i = pathIdx; i < pathCnt + pathIdx; i++)
			{
				int idx = i % pathCnt;	
				int infoID = currentLandscapeInfo.m_allowedCollectiblePathsInfosIds[idx];

				RECollectiblePathInfo pathInfo = m_collectiblePathInfoPack.GetResource(infoID) as RECollectiblePathInfo;
				if (pathInfo.m_width <= maxWitdh && Mathf.Abs(pathInfo.m_width - maxWitdh) <= maxDeltaWidth)
				{
					return pathInfo;
				}
			}
		}
		// Reached only when no candidate fits the width window.
		return null;
	}

	public RECollectiblePathInfo GetPathInfo(int pathID)
	{
		return m_collectiblePathInfoPack.GetResource(pathID) as RECollectiblePathInfo;
	}

	/// <summary>
	/// Packs both IDs into one key. Example: part 3, mesh 2 gives 32. Keys stay distinct only while
	/// meshID is 0 to 9.
	/// </summary>
	public Mesh GetCollectiblePathPartMesh(int partID, int meshID)
	{
		return m_collectiblePathPartsMeshResources.GetResource<Mesh>(partID * 10 + meshID);
	}
}
/// <summary>
/// Pack type for RECollectiblePathInfo components, used for m_collectiblePathInfoPack.
/// </summary>
public class RECollectiblePathInfoResourcePack : UnityCustom.EmptyGameobjectResourcePack<RECollectiblePathInfo>
{
	
}
