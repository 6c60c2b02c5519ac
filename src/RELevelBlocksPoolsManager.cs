using System.Collections.Generic;
using UnityEngine;

public class RELevelBlocksPoolsManager : Singleton<RELevelBlocksPoolsManager>
{
	private Dictionary<int, TPoolableComponentPool<REGroundBlock>> m_groundBlockPoolsByBlockId;

	private TPoolableComponentPool<REDecorationBlock>[] m_decorationBlockPools;

	/// <summary>
	/// Safe to call again: existing dictionaries and arrays are kept, so pools survive
	/// re-initialisation.
	/// </summary>
	public void InitBlockPoolsManager()
	{
		if (Singleton<RELevelBlocksPoolsManager>.s_instance == null)
		{
			Singleton<RELevelBlocksPoolsManager>.s_instance = this;
		}
		REResourcesManager instance = Singleton<REResourcesManager>.Instance;
		if (m_groundBlockPoolsByBlockId == null)
		{
			int groundBlocksCnt = instance.m_groundBlockFactoryCenter.GetGroundBlocksCnt();
			m_groundBlockPoolsByBlockId = new Dictionary<int, TPoolableComponentPool<REGroundBlock>>(groundBlocksCnt);
		}
		if (m_decorationBlockPools == null)
		{
			// Indexed directly by decoration block ID, so IDs must lie below the resource count.
			m_decorationBlockPools = new TPoolableComponentPool<REDecorationBlock>[instance.m_decorationBlocksInfos.GetResourcesCount()];
		}
	}

	private void OnDestroy()
	{
		if (m_groundBlockPoolsByBlockId != null)
		{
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
	/// Creates pools lazily for every ground and decoration block a landscape can use; pools
	/// already made for earlier landscapes are shared and never rebuilt. Must run after
	/// InitBlockPoolsManager.
	/// </summary>
	public void InitLandcapeBlocks(RELandscapeInfo currentLandscape)
	{
		REResourcesManager instance = Singleton<REResourcesManager>.Instance;
		int num = currentLandscape.m_levelBlocksInfo.Length;
		REGroundBlockFactoryCenter groundBlockFactoryCenter = instance.m_groundBlockFactoryCenter;
		int poolStartSize = 0;
		int poolMaxSize = 0;
		for (int i = 0; i < num; i++)
		{
			int groundBlockID = instance.m_levelBlocksGlobalInfos.GetLevelBlockInfo(currentLandscape.m_levelBlocksInfo[i].levelBlockInfoID).m_groundBlockID;
			if (!m_groundBlockPoolsByBlockId.ContainsKey(groundBlockID))
			{
				// Pool sizes come from the factory per ground block and are only read when a new
				// pool is needed.
				GameObject groundBlockPrefab = groundBlockFactoryCenter.GetGroundBlockPrefab(groundBlockID, out poolStartSize, out poolMaxSize, currentLandscape);
				m_groundBlockPoolsByBlockId[groundBlockID] = new TPoolableComponentPool<REGroundBlock>(poolMaxSize, groundBlockPrefab, poolStartSize);
			}
		}
		num = currentLandscape.m_decorationLayers.Length;
		PoolableResourceInfoList decorationBlocksInfos = instance.m_decorationBlocksInfos;
		for (int j = 0; j < num; j++)
		{
			RELandscapeInfo.DecorationBlocksLayer decorationBlocksLayer = currentLandscape.m_decorationLayers[j];
			int num2 = decorationBlocksLayer.m_decorationBlocksInfos.Length;
			for (int k = 0; k < num2; k++)
			{
				int decorationBlockID = instance.m_decorationBlocksGlobalInfos.GetDecorationBlockInfo(decorationBlocksLayer.m_decorationBlocksInfos[k].m_decorationInfoID).m_decorationBlockID;
				if (m_decorationBlockPools[decorationBlockID] == null)
				{
					m_decorationBlockPools[decorationBlockID] = new TPoolableComponentPool<REDecorationBlock>(decorationBlocksInfos.GetPoolSize(decorationBlockID), decorationBlocksInfos.GetPrefab(decorationBlockID), decorationBlocksInfos.GetStartingPoolSize(decorationBlockID));
				}
			}
		}
		num = currentLandscape.m_backgroundsLayers.Length;
		for (int l = 0; l < num; l++)
		{
			RELandscapeInfo.DecorationBlocksLayer decorationBlocksLayer2 = currentLandscape.m_backgroundsLayers[l];
			int num3 = decorationBlocksLayer2.m_decorationBlocksInfos.Length;
			for (int m = 0; m < num3; m++)
			{
				int decorationBlockID2 = instance.m_decorationBlocksGlobalInfos.GetDecorationBlockInfo(decorationBlocksLayer2.m_decorationBlocksInfos[m].m_decorationInfoID).m_decorationBlockID;
				if (m_decorationBlockPools[decorationBlockID2] == null)
				{
					m_decorationBlockPools[decorationBlockID2] = new TPoolableComponentPool<REDecorationBlock>(decorationBlocksInfos.GetPoolSize(decorationBlockID2), decorationBlocksInfos.GetPrefab(decorationBlockID2), decorationBlocksInfos.GetStartingPoolSize(decorationBlockID2));
				}
			}
		}
	}

	public void ReleaseGroundBlock(REGroundBlock block)
	{
		// Keyed by the block's own ID, so a block whose landscape pools were never initialised
		// throws here.
		m_groundBlockPoolsByBlockId[block.m_blockID].ReleasePoolable(block);
	}

	public REGroundBlock GetGroundBlock(int blockID)
	{
		// Throws for a block ID whose landscape was not passed to InitLandcapeBlocks.
		return m_groundBlockPoolsByBlockId[blockID].AllocateOrCreate();
	}

	public void ReleaseDecorationBlock(REDecorationBlock block)
	{
		m_decorationBlockPools[block.m_decorationID].ReleasePoolable(block);
	}

	public REDecorationBlock GetDecorationBlock(int decorationBlockID)
	{
		// A null slot here means the decoration's landscape was never initialised.
		return m_decorationBlockPools[decorationBlockID].AllocateOrCreate();
	}
}
