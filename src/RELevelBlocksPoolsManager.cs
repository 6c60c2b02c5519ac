/*
 * Singleton that owns the component pools for ground and decoration blocks. InitBlockPoolsManager
 * registers this instance if none is set and creates the containers, sized from the resources
 * manager: a dictionary of ground block pools keyed by ground block ID, and an array of decoration
 * pools indexed by decoration block ID. InitLandcapeBlocks then creates any pool a landscape needs
 * that does not exist yet; pools from earlier landscapes are kept, so they accumulate. The get and
 * release methods route blocks to pools by ID, so a block can only be requested after a landscape
 * using it has been initialised.
 */
using System.Collections.Generic;
using UnityEngine;

public class RELevelBlocksPoolsManager : Singleton<RELevelBlocksPoolsManager>
{
	/// <summary>
	/// Created once in InitBlockPoolsManager; IsInit reports whether it exists.
	/// </summary>
	private Dictionary<int, TPoolableComponentPool<REGroundBlock>> m_groundBlockPoolsByBlockId;

	/// <summary>
	/// One slot per decoration resource, shared by decoration and background layers; a slot stays
	/// null until a landscape using that block is initialised.
	/// </summary>
	private TPoolableComponentPool<REDecorationBlock>[] m_decorationBlockPools;

	public void InitBlockPoolsManager()
	{
		if (Singleton<RELevelBlocksPoolsManager>.s_instance == null)
		{
			Singleton<RELevelBlocksPoolsManager>.s_instance = this;
		}
		REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
		if (m_groundBlockPoolsByBlockId == null)
		{
			// The ground block count is only an initial capacity; the dictionary still grows if
			// needed.
			int groundBlocksCnt = resourcesManager.m_groundBlockFactoryCenter.GetGroundBlocksCnt();
			m_groundBlockPoolsByBlockId = new Dictionary<int, TPoolableComponentPool<REGroundBlock>>(groundBlocksCnt);
		}
		if (m_decorationBlockPools == null)
		{
			m_decorationBlockPools = new TPoolableComponentPool<REDecorationBlock>[resourcesManager.m_decorationBlocksInfos.GetResourcesCount()];
		}
	}

	private void OnDestroy()
	{
		if (m_groundBlockPoolsByBlockId != null)
		{
			// Destroys every pool that was created, skipping decoration slots that were never
			// filled.
			foreach (KeyValuePair<int, TPoolableComponentPool<REGroundBlock>> item in m_groundBlockPoolsByBlockId)
			{
				item.Value.Destroy();
			}
			m_groundBlockPoolsByBlockId.Clear();
			m_groundBlockPoolsByBlockId = null;
		}
		if (m_decorationBlockPools != null)
		{
			for (int i = 0; i < m_decorationBlockPools.Length; i++)
			{
				if (m_decorationBlockPools[i] != null)
				{
					m_decorationBlockPools[i].Destroy();
				}
			}
			System.Array.Clear(m_decorationBlockPools, 0, m_decorationBlockPools.Length);
			m_decorationBlockPools = null;
		}
	}

	public bool IsInit()
	{
		return m_groundBlockPoolsByBlockId != null;
	}

	/// <summary>
	/// InitBlockPoolsManager must run first, because both containers are created there.
	/// </summary>
	public void InitLandcapeBlocks(RELandscapeInfo currentLandscape)
	{
		REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
		int count = currentLandscape.m_levelBlocksInfo.Length;
		REGroundBlockFactoryCenter groundBlockFactoryCenter = resourcesManager.m_groundBlockFactoryCenter;
		int poolStartSize = 0;
		int poolMaxSize = 0;
		for (int i = 0; i < count; i++)
		{
			int groundBlockID = resourcesManager.m_levelBlocksGlobalInfos.GetLevelBlockInfo(currentLandscape.m_levelBlocksInfo[i].levelBlockInfoID).m_groundBlockID;
			if (!m_groundBlockPoolsByBlockId.ContainsKey(groundBlockID))
			{
				// The factory supplies the prefab and pool sizes for this landscape; a ground
				// block whose pool already exists keeps the prefab and sizes of the landscape that
				// created it.
				GameObject groundBlockPrefab = groundBlockFactoryCenter.GetGroundBlockPrefab(groundBlockID, out poolStartSize, out poolMaxSize, currentLandscape);
				m_groundBlockPoolsByBlockId[groundBlockID] = new TPoolableComponentPool<REGroundBlock>(poolMaxSize, groundBlockPrefab, poolStartSize);
			}
		}
		count = currentLandscape.m_decorationLayers.Length;
		PoolableResourceInfoList decorationBlocksInfos = resourcesManager.m_decorationBlocksInfos;
		for (int j = 0; j < count; j++)
		{
			RELandscapeInfo.DecorationBlocksLayer decorationBlocksLayer = currentLandscape.m_decorationLayers[j];
			int decorationBlocksCnt = decorationBlocksLayer.m_decorationBlocksInfos.Length;
			for (int k = 0; k < decorationBlocksCnt; k++)
			{
				// Decoration info IDs map through the global decoration table to block IDs, which
				// index the pool array directly.
				int decorationBlockID = resourcesManager.m_decorationBlocksGlobalInfos.GetDecorationBlockInfo(decorationBlocksLayer.m_decorationBlocksInfos[k].m_decorationInfoID).m_decorationBlockID;
				if (m_decorationBlockPools[decorationBlockID] == null)
				{
					m_decorationBlockPools[decorationBlockID] = new TPoolableComponentPool<REDecorationBlock>(decorationBlocksInfos.GetPoolSize(decorationBlockID), decorationBlocksInfos.GetPrefab(decorationBlockID), decorationBlocksInfos.GetStartingPoolSize(decorationBlockID));
				}
			}
		}
		count = currentLandscape.m_backgroundsLayers.Length;
		for (int l = 0; l < count; l++)
		{
			// Background blocks use the same pool array, so a block that appears as both
			// decoration and background gets a single pool.
			RELandscapeInfo.DecorationBlocksLayer backgroundLayer = currentLandscape.m_backgroundsLayers[l];
			int backgroundBlocksCnt = backgroundLayer.m_decorationBlocksInfos.Length;
			for (int m = 0; m < backgroundBlocksCnt; m++)
			{
				int backgroundBlockID = resourcesManager.m_decorationBlocksGlobalInfos.GetDecorationBlockInfo(backgroundLayer.m_decorationBlocksInfos[m].m_decorationInfoID).m_decorationBlockID;
				if (m_decorationBlockPools[backgroundBlockID] == null)
				{
					m_decorationBlockPools[backgroundBlockID] = new TPoolableComponentPool<REDecorationBlock>(decorationBlocksInfos.GetPoolSize(backgroundBlockID), decorationBlocksInfos.GetPrefab(backgroundBlockID), decorationBlocksInfos.GetStartingPoolSize(backgroundBlockID));
				}
			}
		}
	}

	public void ReleaseGroundBlock(REGroundBlock block)
	{
		// The pool is looked up by the block's own m_blockID, which must be the ground block ID
		// the pool was created under; a missing key throws KeyNotFoundException.
		m_groundBlockPoolsByBlockId[block.m_blockID].ReleasePoolable(block);
	}

	public REGroundBlock GetGroundBlock(int blockID)
	{
		// Throws KeyNotFoundException if no initialised landscape has created a pool for blockID.
		return m_groundBlockPoolsByBlockId[blockID].AllocateOrCreate();
	}

	public void ReleaseDecorationBlock(REDecorationBlock block)
	{
		// The block's m_decorationID selects the slot; a slot that is still null raises
		// NullReferenceException.
		m_decorationBlockPools[block.m_decorationID].ReleasePoolable(block);
	}

	public REDecorationBlock GetDecorationBlock(int decorationBlockID)
	{
		// decorationBlockID indexes the array directly, so its slot must already hold a pool
		// created by InitLandcapeBlocks.
		return m_decorationBlockPools[decorationBlockID].AllocateOrCreate();
	}
}
