/*
 * Per-landscape configuration holding weighted lists of level blocks, decoration and background
 * layers, materials, obstacles, camera FX placements and trigger settings, together with the
 * random pickers that read them. ComputeBlockTotalChances must run before any picker, because it
 * fills the cached weight totals and creates the static scratch buffer that the difficulty-based
 * pickers reuse. The weighted pickers walk entries from last to first, adding up weights until the
 * roll falls into the current entry's slice. Preloading and loading resolve each level block to
 * its ground block ID and pass this landscape to the ground block factory and the materials
 * manager.
 */
using System;
using System.Collections;
using UnityEngine;

public class RELandscapeInfo : MonoBehaviour
{
	public enum LandscapeIDs
	{
		ID_0,
		ID_1,
		ID_2,
		ID_3,
		ID_4,
		ID_5,
		ID_6,
		ID_7,
		ID_8,
		ID_9,
		ID_10,
		ID_11,
		ID_12,
		ID_13,
		ID_14,
		ID_15,
		ID_16,
		ID_17,
		ID_18,
		ID_19,
		ID_20
	}

	[Serializable]
	public class LevelBlocksResourceInfo
	{
		[LevelBlockInfoId]
		public int levelBlockInfoID;

		public int difficulty;

		/// <summary>
		/// Relative weight, not a probability; entries left at the default of 1 have equal odds
		/// against each other.
		/// </summary>
		public float spawnChances = 1f;
	}

	[Serializable]
	public class DecorationBlocksResourceInfo
	{
		public int m_decorationInfoID;

		public float spawnChances = 1f;
	}

	[Serializable]
	public class DecorationBlocksLayer
	{
		public DecorationBlocksResourceInfo[] m_decorationBlocksInfos;

		/// <summary>
		/// Cached sum of this layer's entry weights, filled by ComputeBlockTotalChances; it is not
		/// serialized, so it stays zero until that call runs.
		/// </summary>
		[NonSerialized]
		public float m_decorationBlockSpawnTotalChances;

		public int m_destinationLayerID = -1;

		/// <summary>
		/// Throws if m_decorationBlocksInfos is null; an empty array gives a total of zero.
		/// </summary>
		public void ComputeBlockTotalChances()
		{
			m_decorationBlockSpawnTotalChances = 0f;
			for (int i = 0; i < m_decorationBlocksInfos.Length; i++)
			{
				m_decorationBlockSpawnTotalChances += m_decorationBlocksInfos[i].spawnChances;
			}
		}
	}

	[Serializable]
	public class MaterialsToUsePerObjectType
	{
		[MaterialIDsTypePreview]
		public int[] m_materialsToUse;
	}

	/// <summary>
	/// Candidate copied into the shared scratch buffer by the difficulty-based pickers, keeping
	/// only the ID and weight they need.
	/// </summary>
	private struct EligibleBlockInfo
	{
		public int blockID;

		public float spawnChance;

		public EligibleBlockInfo(int blockID, float spawnChance)
		{
			this.blockID = blockID;
			this.spawnChance = spawnChance;
		}
	}

	private const int C_ELIGIBLE_BLOCKS_SIZE = 100;

	public string m_landscapeName;

	/// <summary>
	/// Static, so every landscape instance shares it; created by the first ComputeBlockTotalChances
	/// call and cleared at the start of each difficulty pick.
	/// </summary>
	private static FixedSizeArray<EligibleBlockInfo> s_eligibleBlocks;

	public int m_landscapeID;

	[NonSerialized]
	public bool m_wasUnlocked;

	[Header("Landscape Materials")]
	public MaterialsToUsePerObjectType[] m_materialsPerObjectType;

	[Header("Level Blocks")]
	public LevelBlocksResourceInfo[] m_levelBlocksInfo;

	[Header("Decoration Layers")]
	public DecorationBlocksLayer[] m_decorationLayers;

	public DecorationBlocksLayer[] m_backgroundsLayers;

	public int[] m_decorationSpritesIDs;

	/// <summary>
	/// Sum of the m_levelBlocksInfo weights, set by ComputeBlockTotalChances and used as the roll
	/// range by GetRandomLevelBlockInfoID().
	/// </summary>
	[NonSerialized]
	public float m_blockSpawnTotalChances;

	[Header("Obstacles")]
	public int[] m_allowedObstaclesIDs;

	[Header("Camera FX")]
	public int[] m_cameraFxIDs;

	/// <summary>
	/// Read by GetCameraFxLocalPosition; an index beyond this array falls back to the caller's
	/// default.
	/// </summary>
	[SerializeField]
	private Vector3[] m_cameraFxLocalPositions;

	[SerializeField]
	private Vector3[] m_cameraFXGlobalRotations;

	[Header("Collectibles configuration")]
	public int[] m_allowedCollectiblePathsInfosIds;

	public bool m_changePathPartFX;

	public Color m_parthPartFxColor;

	[AudioClipResourceName]
	public int m_landscapeAmbianceSoundID;

	[Header("Landscape Trigger")]
	public Vector3 m_changeTriggerStartOffset;

	public Vector3 m_changeTriggerEndOffset;

	public bool m_useBlockAdditionalSpace = true;

	public int m_collectiblePartType = -1;

	public bool m_useAdditionBlockSpaceForTrigger = true;

	[Header("Character skins")]
	public int m_specialSkinID = -1;

	public bool m_changeSkinWithCameraDetection = true;

	protected void OnDestroy()
	{
		OnDestroyCommon();
	}

	/// <summary>
	/// The nested config arrays have their elements cleared before being dropped, while the flat ID
	/// and vector arrays are only dropped. After this, m_levelBlocksInfo and the layer arrays are
	/// null, so no picker or loader may run on this landscape.
	/// </summary>
	protected void OnDestroyCommon()
	{
		if (m_levelBlocksInfo != null)
		{
			Array.Clear(m_levelBlocksInfo, 0, m_levelBlocksInfo.Length);
			m_levelBlocksInfo = null;
		}
		if (m_decorationLayers != null)
		{
			Array.Clear(m_decorationLayers, 0, m_decorationLayers.Length);
			m_decorationLayers = null;
		}
		if (m_backgroundsLayers != null)
		{
			Array.Clear(m_backgroundsLayers, 0, m_backgroundsLayers.Length);
			m_backgroundsLayers = null;
		}
		if (m_materialsPerObjectType != null)
		{
			Array.Clear(m_materialsPerObjectType, 0, m_materialsPerObjectType.Length);
			m_materialsPerObjectType = null;
		}
		m_allowedCollectiblePathsInfosIds = null;
		m_cameraFxIDs = null;
		m_cameraFxLocalPositions = null;
		m_cameraFXGlobalRotations = null;
		m_decorationSpritesIDs = null;
	}

	/// <summary>
	/// Coroutine form of LoadLandscapeResources. After the optional delay, each ground block
	/// preload runs to completion as a coroutine started on caller, and one extra frame is yielded
	/// between blocks to spread the work. Materials are preloaded last.
	/// </summary>
	public virtual IEnumerator PreloadResourcesForLandscape(MonoBehaviour caller, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		REResourcesManager resourceManager = Singleton<REResourcesManager>.Instance;
		int levelBlocksInfoCount = m_levelBlocksInfo.Length;
		REGroundBlockFactoryCenter groundBlockFactoryCenter = resourceManager.m_groundBlockFactoryCenter;
		for (int i = 0; i < levelBlocksInfoCount; i++)
		{
			// The level block info ID is resolved through the global table to its ground block ID;
			// entries sharing a ground block request it again here.
			int resID = resourceManager.m_levelBlocksGlobalInfos.GetLevelBlockInfo(m_levelBlocksInfo[i].levelBlockInfoID).m_groundBlockID;
			yield return caller.StartCoroutine(groundBlockFactoryCenter.PreloadGroundBlockResources(resID, this));
			yield return null;
		}
		yield return caller.StartCoroutine(Singleton<RELevelMaterialsManager>.Instance.PreLoadLandscapeMaterialsYield(this));
	}

	/// <summary>
	/// Synchronous counterpart of PreloadResourcesForLandscape that loads the same ground blocks
	/// and then the materials in a single frame.
	/// </summary>
	public virtual void LoadLandscapeResources()
	{
		REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
		int levelBlocksInfoCount = m_levelBlocksInfo.Length;
		REGroundBlockFactoryCenter groundBlockFactoryCenter = resourcesManager.m_groundBlockFactoryCenter;
		for (int i = 0; i < levelBlocksInfoCount; i++)
		{
			int resID = resourcesManager.m_levelBlocksGlobalInfos.GetLevelBlockInfo(m_levelBlocksInfo[i].levelBlockInfoID).m_groundBlockID;
			groundBlockFactoryCenter.LoadGroundBlockResources(resID, this);
		}
		Singleton<RELevelMaterialsManager>.Instance.LoadLandscapeMaterials(this);
	}

	/// <summary>
	/// Throws if the level block, decoration or background array is null; run it again whenever
	/// weights change, since the totals are not updated automatically.
	/// </summary>
	public void ComputeBlockTotalChances()
	{
		m_blockSpawnTotalChances = 0f;
		for (int i = 0; i < m_levelBlocksInfo.Length; i++)
		{
			m_blockSpawnTotalChances += m_levelBlocksInfo[i].spawnChances;
		}
		for (int j = 0; j < m_decorationLayers.Length; j++)
		{
			m_decorationLayers[j].ComputeBlockTotalChances();
		}
		for (int k = 0; k < m_backgroundsLayers.Length; k++)
		{
			m_backgroundsLayers[k].ComputeBlockTotalChances();
		}
		if (s_eligibleBlocks == null)
		{
			s_eligibleBlocks = new FixedSizeArray<EligibleBlockInfo>(C_ELIGIBLE_BLOCKS_SIZE);
		}
	}

	/// <summary>
	/// Example: weights [1, 2, 1], total 4, roll 2.5. Walking backward, the last entry gives a
	/// cumulative of 1 and a threshold of 3, which is not met; the middle entry gives 3 and a
	/// threshold of 1, which is met, so it is returned. An empty list rolls Range(0, 0) and returns
	/// -1.
	/// </summary>
	public int GetRandomLevelBlockInfoID()
	{
		float randomChance = UnityEngine.Random.Range(0f, m_blockSpawnTotalChances);
		float cumulatedChances = 0f;
		for (int blockIdx = m_levelBlocksInfo.Length - 1; blockIdx > -1; blockIdx--)
		{
			cumulatedChances += m_levelBlocksInfo[blockIdx].spawnChances;
			if (randomChance >= m_blockSpawnTotalChances - cumulatedChances)
			{
				return m_levelBlocksInfo[blockIdx].levelBlockInfoID;
			}
		}
		return -1;
	}

	/// <summary>
	/// The first pass finds the difficulty closest to targetDifficulty, and on ties the earlier
	/// entry wins because the comparison is strict. The second pass keeps every block within
	/// [closest + minDifficultyVariance, closest + maxDifficultyVariance]. Example: difficulties 3,
	/// 8 and 15 with target 10 and the default variances give closest 8 and window [-2, 18], so all
	/// three are eligible.
	/// </summary>
	public int GetRandomLevelBlockInfoIDWithClosestDifficulty(int targetDifficulty, int lastBlockId, int maxDifficultyVariance = 10, int minDifficultyVariance = -10)
	{
		// s_eligibleBlocks only exists after ComputeBlockTotalChances has run on some landscape.
		s_eligibleBlocks.Clear();
		int closestDifficulty = int.MinValue;
		int smallestDifficultyDelta = int.MaxValue;
		int levelBlocksCnt = m_levelBlocksInfo.Length;
		for (int i = 0; i < levelBlocksCnt; i++)
		{
			int difficultyDelta = Mathf.Abs(m_levelBlocksInfo[i].difficulty - targetDifficulty);
			if (difficultyDelta < smallestDifficultyDelta)
			{
				smallestDifficultyDelta = difficultyDelta;
				closestDifficulty = m_levelBlocksInfo[i].difficulty;
			}
		}
		float totalChances = 0f;
		int minDifficulty = closestDifficulty + minDifficultyVariance;
		int maxDifficulty = closestDifficulty + maxDifficultyVariance;
		for (int j = 0; j < levelBlocksCnt; j++)
		{
			if (m_levelBlocksInfo[j].difficulty >= minDifficulty && m_levelBlocksInfo[j].difficulty <= maxDifficulty)
			{
				s_eligibleBlocks.Add(new EligibleBlockInfo(m_levelBlocksInfo[j].levelBlockInfoID, m_levelBlocksInfo[j].spawnChances));
				totalChances += m_levelBlocksInfo[j].spawnChances;
			}
		}
		int count = s_eligibleBlocks.Count;
		// A single candidate is returned even when it equals lastBlockId, so avoiding repeats
		// never leaves nothing to pick.
		if (count == 1)
		{
			return s_eligibleBlocks[0].blockID;
		}
		// Drops at most one candidate matching lastBlockId, along with its weight, so the previous
		// block is not repeated when alternatives exist.
		for (int eligibleIdx = count - 1; eligibleIdx > -1; eligibleIdx--)
		{
			if (s_eligibleBlocks[eligibleIdx].blockID == lastBlockId)
			{
				totalChances -= s_eligibleBlocks[eligibleIdx].spawnChance;
				s_eligibleBlocks.SwapWithLastAndRemove(eligibleIdx);
				break;
			}
		}
		// Same backward weighted walk as GetRandomLevelBlockInfoID(); with no candidates left the
		// roll is Range(0, 0) and -1 is returned.
		float randomChance = UnityEngine.Random.Range(0f, totalChances);
		float cumulatedChances = 0f;
		for (int eligibleIdx = s_eligibleBlocks.Count - 1; eligibleIdx > -1; eligibleIdx--)
		{
			cumulatedChances += s_eligibleBlocks[eligibleIdx].spawnChance;
			if (randomChance >= totalChances - cumulatedChances)
			{
				return s_eligibleBlocks[eligibleIdx].blockID;
			}
		}
		return -1;
	}

	/// <summary>
	/// Eligibility is a fixed window of plus or minus maxDeltaDifficulty around targetDifficulty,
	/// with no closest-difficulty fallback, so an empty window returns -1. Example: target 5 and
	/// delta 2 keep difficulties 3 through 7.
	/// </summary>
	public int GetRandomLevelBlockInfoID(int targetDifficulty, int maxDeltaDifficulty)
	{
		s_eligibleBlocks.Clear();
		float totalChances = 0f;
		int levelBlocksCnt = m_levelBlocksInfo.Length;
		for (int i = 0; i < levelBlocksCnt; i++)
		{
			if (Mathf.Abs(m_levelBlocksInfo[i].difficulty - targetDifficulty) <= maxDeltaDifficulty)
			{
				s_eligibleBlocks.Add(new EligibleBlockInfo(m_levelBlocksInfo[i].levelBlockInfoID, m_levelBlocksInfo[i].spawnChances));
				totalChances += m_levelBlocksInfo[i].spawnChances;
			}
		}
		float randomChance = UnityEngine.Random.Range(0f, totalChances);
		float cumulatedChances = 0f;
		for (int eligibleIdx = s_eligibleBlocks.Count - 1; eligibleIdx > -1; eligibleIdx--)
		{
			cumulatedChances += s_eligibleBlocks[eligibleIdx].spawnChance;
			if (randomChance >= totalChances - cumulatedChances)
			{
				return s_eligibleBlocks[eligibleIdx].blockID;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same backward weighted walk, using the chosen layer's entries and its cached total; layerIdx
	/// must be a valid index into m_decorationLayers.
	/// </summary>
	public int GetRandomDecorationBlockInfoID(int layerIdx)
	{
		DecorationBlocksLayer decorationBlocksLayer = m_decorationLayers[layerIdx];
		float randomChance = UnityEngine.Random.Range(0f, decorationBlocksLayer.m_decorationBlockSpawnTotalChances);
		float cumulatedChances = 0f;
		for (int blockIdx = decorationBlocksLayer.m_decorationBlocksInfos.Length - 1; blockIdx > -1; blockIdx--)
		{
			cumulatedChances += decorationBlocksLayer.m_decorationBlocksInfos[blockIdx].spawnChances;
			if (randomChance > decorationBlocksLayer.m_decorationBlockSpawnTotalChances - cumulatedChances)
			{
				return decorationBlocksLayer.m_decorationBlocksInfos[blockIdx].m_decorationInfoID;
			}
		}
		return -1;
	}

	public int GetDecorationLayersCount()
	{
		return m_decorationLayers.Length;
	}

	/// <summary>
	/// Background counterpart of GetRandomDecorationBlockInfoID, drawing from m_backgroundsLayers
	/// with each layer's cached total.
	/// </summary>
	public int GetRandomBackgroundBlockInfoID(int layerIdx)
	{
		DecorationBlocksLayer decorationBlocksLayer = m_backgroundsLayers[layerIdx];
		float randomChance = UnityEngine.Random.Range(0f, decorationBlocksLayer.m_decorationBlockSpawnTotalChances);
		float cumulatedChances = 0f;
		for (int blockIdx = decorationBlocksLayer.m_decorationBlocksInfos.Length - 1; blockIdx > -1; blockIdx--)
		{
			cumulatedChances += decorationBlocksLayer.m_decorationBlocksInfos[blockIdx].spawnChances;
			if (randomChance > decorationBlocksLayer.m_decorationBlockSpawnTotalChances - cumulatedChances)
			{
				return decorationBlocksLayer.m_decorationBlocksInfos[blockIdx].m_decorationInfoID;
			}
		}
		return -1;
	}

	public int GetBackgroundLayersCount()
	{
		return m_backgroundsLayers.Length;
	}

	/// <summary>
	/// Integer Random.Range excludes its maximum, so every index from 0 to spritesCnt - 1 can come
	/// up; a single sprite skips the roll.
	/// </summary>
	public int GetRandomDecorationSpriteID()
	{
		int spritesCnt = m_decorationSpritesIDs.Length;
		if (spritesCnt == 0)
		{
			return -1;
		}
		if (spritesCnt == 1)
		{
			return m_decorationSpritesIDs[0];
		}
		return m_decorationSpritesIDs[UnityEngine.Random.Range(0, spritesCnt)];
	}

	/// <summary>
	/// An index past the end of the configured positions returns defaultPosition, so a landscape
	/// may set fewer positions than there are camera FX.
	/// </summary>
	public Vector3 GetCameraFxLocalPosition(int cameraFxIdx, Vector3 defaultPosition)
	{
		if (cameraFxIdx > m_cameraFxLocalPositions.Length - 1)
		{
			return defaultPosition;
		}
		return m_cameraFxLocalPositions[cameraFxIdx];
	}

	/// <summary>
	/// Reads m_cameraFXGlobalRotations and returns defaultRotation for an index past its end.
	/// </summary>
	public Vector3 GetCameraFxLocalRotation(int cameraFxIdx, Vector3 defaultRotation)
	{
		if (cameraFxIdx > m_cameraFXGlobalRotations.Length - 1)
		{
			return defaultRotation;
		}
		return m_cameraFXGlobalRotations[cameraFxIdx];
	}

	/// <summary>
	/// A null or empty list returns -1; the integer roll keeps the index below Length.
	/// </summary>
	public int GetRandomAllowedObstacle()
	{
		if (m_allowedObstaclesIDs == null || m_allowedObstaclesIDs.Length == 0)
		{
			return -1;
		}
		return m_allowedObstaclesIDs[UnityEngine.Random.Range(0, m_allowedObstaclesIDs.Length)];
	}
}
