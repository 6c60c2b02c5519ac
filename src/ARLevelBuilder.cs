using UnityEngine;

/// <summary>
/// AR level builder: picks the level blocks of the current landscape by difficulty and lays them one
/// after the other ahead of the reference position, releasing those left behind. A run goes through
/// its unlocked landscapes, each for m_landscapeChangeDistance, joined by transition blocks and
/// change triggers; the menu demo only lays the default landscape.
/// </summary>
public class ARLevelBuilder : RELevelBuilder
{
	#region Members

	[Header("Managers")]
	[SerializeField]
	private ARLevelBackgroundManager m_backgroundManager;

	/// <summary>
	/// Shop item family that unlocks the landscape of the same index; -1 for a landscape unlocked
	/// from the start.
	/// </summary>
	[Header("Unlocking")]
	[SerializeField]
	private int[] m_landscapesShopFamilyIds;

	#endregion

	#region MonoBehaviour

	void OnDestroy()
	{
		OnDestroyCommon();
		m_backgroundManager = null;
		m_landscapesShopFamilyIds = null;
	}

	#endregion

	#region Run

	/// <summary>
	/// Starts a run on the default landscape, with the landscapes unlocked in the shop as the next
	/// ones.
	/// </summary>
	public override void InitLevelBuilder()
	{
		InitCommon();

		REShopManager shopManager = Singleton<REShopManager>.Instance;
		for (int i = m_levelConfig.GetLandscapeCnt() - 1; i > -1; --i)
		{
			m_levelConfig.GetLansdcapeByIdx(i).m_wasUnlocked = m_landscapesShopFamilyIds[i] < 0 || shopManager.WasItemFamilyPurchased(m_landscapesShopFamilyIds[i]);
		}

		m_isInLanscapeTransition = false;
		m_lastLandscapeIdx = 0;
		StartLandscape(m_levelConfig.GetLansdcapeByIdx(0));
		ChooseNextLandscape();

		m_cameraFxManager = Singleton<RECameraFXManager>.Instance;
		m_cameraFxManager.Init(m_currentLandscape);
	}

	/// <summary>
	/// Lays blocks from m_firstBlockX until m_activationDistance is covered, without waiting between
	/// them.
	/// </summary>
	public void SpawnFirstBlocks()
	{
		while (m_currentX < m_firstBlockX + m_activationDistance && m_activeBlocks.Count < m_activePartsCount)
		{
			if (AddNextBlock() == null)
				break;
		}
	}

	/// <summary>
	/// Releases what the reference position left behind, keeps the decorations and backgrounds
	/// filled, and adds at most one block when the level ends within m_activationDistance.
	/// </summary>
	/// <returns>The block added, or null.</returns>
	public REGroundBlock UpdateLevelBuilder(Vector3 referencePosition)
	{
		ReleaseBlocksBehind(referencePosition.x);

		// Triggers are kept in the order they were placed, so the oldest come first.
		REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;
		while (m_changeLandscapeTriggers.Count > 0 && m_changeLandscapeTriggers[0].transform.localPosition.x < referencePosition.x - m_deactivationDistance)
		{
			poolsManager.ReleaseLanscapeChangeTrigger(m_changeLandscapeTriggers[0]);
			m_changeLandscapeTriggers.RemoveWithShifting(0);
		}

		UpdateDecorationLayers(referencePosition);
		m_backgroundManager.UpdateManager(referencePosition, m_currentY);

		if (!CanAddBlock(referencePosition.x))
			return null;

		if (m_isInLanscapeTransition)
		{
			if (m_currentTransitionDistance >= m_minTransitionDistance)
				EndTransition();
		}
		else if (m_currentX >= m_nextLanscapeChange)
		{
			BeginTransition();
		}

		return AddNextBlock();
	}

	#endregion

	#region Demo

	/// <summary>
	/// Starts the menu demo on the default landscape, with no landscape change.
	/// </summary>
	public void InitDemoLevelBuilder()
	{
		InitCommon();

		m_lastLandscapeIdx = 0;
		StartLandscape(m_levelConfig.GetLansdcapeByIdx(0));
		SpawnFirstBlocks();
	}

	public void UpdateDemoLevelBuilder(Vector3 referencePosition)
	{
		ReleaseBlocksBehind(referencePosition.x);
		UpdateDecorationLayers(referencePosition);
		m_backgroundManager.UpdateManagerDemo(referencePosition);

		if (CanAddBlock(referencePosition.x))
			AddNextBlock();
	}

	#endregion

	#region Spawn info

	public int GetCurrentWaterfallDeathFxID()
	{
		return (m_currentLandscape as ARLandscapeInfo).m_waterfallInfos.m_waterfallDeathFxID;
	}

	public ARAcceleratorSpawnInfo[] GetAcceleratorsSpawnInfo(out Transform blockTransform)
	{
		blockTransform = m_lastGroundBlockAddedTransform;
		return (m_lastLevelBlockUsed as ARLevelBlockInfo).m_acceleratorsSpawnInfo;
	}

	public ARGroupObjectSpawnInfo[] GetLastBlockGroupObjectSpawnInfo(out Transform blockTransform)
	{
		blockTransform = m_lastGroundBlockAddedTransform;
		return (m_lastLevelBlockUsed as ARLevelBlockInfo).m_groupObjectsSpawnInfo;
	}

	public ARJailSpawnInfo[] GetJailsSpawnInfo(out Transform blockTransform)
	{
		blockTransform = m_lastGroundBlockAddedTransform;
		return (m_lastLevelBlockUsed as ARLevelBlockInfo).m_jailsSpawnInfo;
	}

	public Vector3[] GetPaintsLocalPosition(out Transform blockTransform)
	{
		blockTransform = m_lastGroundBlockAddedTransform;
		return (m_lastLevelBlockUsed as ARLevelBlockInfo).m_paintsLocalPositions;
	}

	/// <summary>
	/// Paint sprite of the landscape the next paints are laid in, -1 for none.
	/// </summary>
	public int GetNextPaintID()
	{
		return (m_currentLandscape as ARLandscapeInfo).GetPaintID();
	}

	public int GetCurrentLandscapeView()
	{
		return (m_currentLandscape as ARLandscapeInfo).GetViewID();
	}

	public ARLandscapeInfo.GroupObjectInfo GetRandomGroupObject()
	{
		return (m_currentLandscape as ARLandscapeInfo).GetRandomGroupObjectInfo();
	}

	#endregion

	#region Building

	/// <summary>
	/// Shared by the run and the demo: takes the managers, gives back what a previous level left
	/// and puts the cursors back at the first block.
	/// </summary>
	private void InitCommon()
	{
		base.InitLevelBuilder();
		// Stops the preloading of a previous run's next landscape.
		StopAllCoroutines();

		m_levelConfig = Singleton<RELevelConfig>.Instance;
		m_levelConfig.Init();
		m_blockPoolsManager = Singleton<RELevelBlocksPoolsManager>.Instance;
		m_levelMaterialsManager = Singleton<RELevelMaterialsManager>.Instance;
		m_levelMaterialsManager.Init();

		if (m_activeBlocks == null)
		{
			m_activeBlocks = new FixedSizeArray<REGroundBlock>(m_activePartsCount);
			m_changeLandscapeTriggers = new FixedSizeArray<RELandscapeChangeTrigger2D>(2 * m_storedLandscapesCnt);
		}
		else
		{
			for (int i = m_activeBlocks.Count - 1; i > -1; --i)
			{
				m_blockPoolsManager.ReleaseGroundBlock(m_activeBlocks[i]);
			}
			m_activeBlocks.Clear();

			for (int i = m_changeLandscapeTriggers.Count - 1; i > -1; --i)
			{
				Singleton<REPoolsManager>.Instance.ReleaseLanscapeChangeTrigger(m_changeLandscapeTriggers[i]);
			}
			m_changeLandscapeTriggers.Clear();
		}

		for (int i = 0; i < m_decorationLayers.Length; ++i)
		{
			DecorationLayers layer = m_decorationLayers[i];
			if (layer.m_decorationBlocks == null)
			{
				layer.m_decorationBlocks = new FixedSizeArray<REDecorationBlock>(layer.m_maxActiveBlocks);
			}
			else
			{
				for (int j = layer.m_decorationBlocks.Count - 1; j > -1; --j)
				{
					m_blockPoolsManager.ReleaseDecorationBlock(layer.m_decorationBlocks[j]);
				}
			}
			layer.Init();
		}
		m_backgroundManager.Init();

		m_currentX = m_firstBlockX;
		m_currentY = m_firstBlockY;
		m_lastActivationTime = -m_timeBetweenActivations;
		m_lastBlockSelectedId = -1;
	}

	/// <summary>
	/// Makes the landscape the one blocks are laid from: its resources, block pools and materials
	/// are loaded, and it is recorded as starting at the current X.
	/// </summary>
	private void StartLandscape(RELandscapeInfo landscape)
	{
		m_currentLandscape = m_levelConfig.GetLandscapeWithLoadedBlocks(landscape);
		landscape.LoadLandscapeResources();
		landscape.ComputeBlockTotalChances();
		m_blockPoolsManager.InitLandcapeBlocks(landscape);
		m_levelMaterialsManager.ChangeLandscape(landscape);
		m_backgroundManager.SetCurrentLandscape(landscape);
		OnLandscapeChosen(m_currentX, landscape);
		m_lastBlockSelectedId = -1;
	}

	/// <summary>
	/// Draws the landscape to come after m_landscapeChangeDistance among the unlocked ones other than
	/// the current one (the current one again if no other is unlocked), and starts preloading it.
	/// </summary>
	private void ChooseNextLandscape()
	{
		int landscapesCnt = m_levelConfig.GetLandscapeCnt();
		int firstIdx = Random.Range(0, landscapesCnt);
		m_nextLandscapeIdx = m_lastLandscapeIdx;
		for (int i = firstIdx; i < firstIdx + landscapesCnt; ++i)
		{
			int idx = i % landscapesCnt;
			if (idx != m_lastLandscapeIdx && m_levelConfig.GetLansdcapeByIdx(idx).m_wasUnlocked)
			{
				m_nextLandscapeIdx = idx;
				break;
			}
		}

		m_nextLandscapeID = m_levelConfig.GetLandscapeID(m_nextLandscapeIdx);
		m_levelConfig.OnLandscapeChosen(m_nextLandscapeIdx);
		m_nextLanscapeChange = m_currentX + m_landscapeChangeDistance;

		if (m_nextLandscapeIdx != m_lastLandscapeIdx)
			StartCoroutine(m_levelConfig.GetLansdcapeByIdx(m_nextLandscapeIdx).PreloadResourcesForLandscape(this, 0f));
	}

	/// <summary>
	/// The current landscape ends here: a trigger into the transition landscape is placed and
	/// transition blocks follow. With no other landscape to go to, the current one goes on.
	/// </summary>
	private void BeginTransition()
	{
		if (m_nextLandscapeIdx == m_lastLandscapeIdx)
		{
			m_nextLanscapeChange += m_landscapeChangeDistance;
			return;
		}

		RELandscapeInfo transitionLandscape = m_levelConfig.GetTransitionLandscape();
		OnLansdcapeEndConfirmed(m_currentX, m_currentLandscape);
		SpawnChangeLandscapeTrigger(m_currentX, m_currentY, transitionLandscape, m_currentLandscape.m_changeTriggerEndOffset);

		m_isInLanscapeTransition = true;
		m_currentTransitionDistance = 0f;
		StartLandscape(transitionLandscape);
	}

	/// <summary>
	/// The transition covered m_minTransitionDistance: a trigger into the next landscape is placed
	/// and its blocks follow.
	/// </summary>
	private void EndTransition()
	{
		RELandscapeInfo nextLandscape = m_levelConfig.GetLansdcapeByIdx(m_nextLandscapeIdx);
		OnLansdcapeEndConfirmed(m_currentX, m_currentLandscape);
		SpawnChangeLandscapeTrigger(m_currentX, m_currentY, nextLandscape, nextLandscape.m_changeTriggerStartOffset);

		m_isInLanscapeTransition = false;
		m_lastLandscapeIdx = m_nextLandscapeIdx;
		StartLandscape(nextLandscape);
		ChooseNextLandscape();
	}

	private bool CanAddBlock(float referenceX)
	{
		return m_currentX < referenceX + m_activationDistance
			&& Time.time - m_lastActivationTime >= m_timeBetweenActivations
			&& m_activeBlocks.Count < m_activePartsCount;
	}

	/// <summary>
	/// Lays a block of the current landscape close to the current difficulty (not the previous
	/// block again) at the end of the level, after the interblock space when it is used.
	/// </summary>
	/// <returns>The block, or null when its pool is empty.</returns>
	private REGroundBlock AddNextBlock()
	{
		REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
		int levelBlockInfoID = m_currentLandscape.GetRandomLevelBlockInfoIDWithClosestDifficulty(m_currentDifficulty, m_lastBlockSelectedId, m_maxDifficultyVariance, m_minDifficultyVariance);
		RELevelBlockInfo levelBlockInfo = resourcesManager.m_levelBlocksGlobalInfos.GetLevelBlockInfo(levelBlockInfoID);

		REGroundBlock block = resourcesManager.m_groundBlockFactoryCenter.GetGroundBlockConfigured(levelBlockInfo.m_groundBlockID);
		if (block == null)
			return null;

		float startX = m_currentX;
		if (m_activeBlocks.Count > 0 && m_useAdditionalInterblockSpace && m_currentLandscape.m_useBlockAdditionalSpace)
			startX += m_currentSpaceBetweenBlocks;

		// m_startOffset is where the block begins relative to its origin.
		block.Activate(new Vector3(startX - levelBlockInfo.m_startOffset, m_currentY, 0f), levelBlockInfo.m_width, levelBlockInfo);

		if (m_isInLanscapeTransition)
			m_currentTransitionDistance += startX + levelBlockInfo.m_width - m_currentX;

		m_currentX = startX + levelBlockInfo.m_width;
		m_currentY += levelBlockInfo.m_height;

		m_activeBlocks.Add(block);
		m_lastGroundBlockAddedTransform = block.transform;
		m_lastLevelBlockUsed = levelBlockInfo;
		m_lastBlockSelectedId = levelBlockInfoID;
		m_lastActivationTime = Time.time;

		if (m_showTutorials && levelBlockInfo.m_holesStartPositions.Length > 0)
		{
			RETutorialTriggerInfo holesTutorial = m_tutorialsToTrigger[m_holesTutoIdx];
			if (!holesTutorial.isPending && !holesTutorial.wasCompleted)
				RETutorialManager.Instance.DisplayIngameTutorial(holesTutorial, block.transform.TransformPoint(levelBlockInfo.m_holesStartPositions[0]).x, true);
		}

		return block;
	}

	/// <summary>
	/// Blocks are kept in the order they were laid, so the oldest come first.
	/// </summary>
	private void ReleaseBlocksBehind(float referenceX)
	{
		while (m_activeBlocks.Count > 0)
		{
			REGroundBlock block = m_activeBlocks[0];
			if (block.m_worldPosition.x + block.m_width >= referenceX - m_deactivationDistance)
				break;

			m_activeBlocks.RemoveWithShifting(0);
			m_blockPoolsManager.ReleaseGroundBlock(block);
		}
	}

	/// <summary>
	/// Front decoration layers: blocks m_deactivationDistance behind go back to the pool, moving
	/// layers scroll, and each enabled layer the current landscape fills gets blocks, dressed with
	/// its sprites, up to m_activationDistance ahead.
	/// </summary>
	private void UpdateDecorationLayers(Vector3 referencePosition)
	{
		for (int i = 0; i < m_decorationLayers.Length; ++i)
		{
			DecorationLayers layer = m_decorationLayers[i];
			float farthestX = referencePosition.x - layer.m_deactivationDistance;
			// Backwards, since a removal swaps the last block, already visited, into slot j.
			for (int j = layer.m_decorationBlocks.Count - 1; j > -1; --j)
			{
				REDecorationBlock decorationBlock = layer.m_decorationBlocks[j];
				if (decorationBlock.transform.localPosition.x < farthestX)
				{
					m_blockPoolsManager.ReleaseDecorationBlock(decorationBlock);
					layer.m_decorationBlocks.SwapWithLast(j);
					layer.m_decorationBlocks.RemoveLast();
				}
				else if (layer.m_isMoving)
				{
					decorationBlock.UpdateMovingBlock();
				}
			}
		}

		REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
		ARLevelMaterialsManager materialsManager = m_levelMaterialsManager as ARLevelMaterialsManager;
		int layersCnt = Mathf.Min(m_currentLandscape.GetDecorationLayersCount(), m_decorationLayers.Length);
		for (int l = 0; l < layersCnt; ++l)
		{
			// A negative destination means the landscape layer fills the builder layer of the same
			// index.
			int layerID = m_currentLandscape.m_decorationLayers[l].m_destinationLayerID;
			DecorationLayers layer = m_decorationLayers[layerID < 0 ? l : layerID];
			if (!layer.m_isEnabled)
				continue;

			float maxX = referencePosition.x + layer.m_activationDistance;
			while (layer.m_currentX < maxX && layer.m_decorationBlocks.Count < layer.m_maxActiveBlocks)
			{
				REDecorationBlockInfo info = resourcesManager.m_decorationBlocksGlobalInfos.GetDecorationBlockInfo(m_currentLandscape.GetRandomDecorationBlockInfoID(l));
				REDecorationBlock decorationBlock = m_blockPoolsManager.GetDecorationBlock(info.m_decorationBlockID);
				if (decorationBlock == null)
					break;

				materialsManager.SetDecorationBlockMaterials(decorationBlock);

				float height = m_currentY;
				if (layer.m_useRandomHeight)
					height += Random.Range(layer.m_heightRange.x, layer.m_heightRange.y);

				float rightSpeed = layer.m_isMoving ? Random.Range(layer.m_speedRange.x, layer.m_speedRange.y) : 0f;
				decorationBlock.Activate(new Vector3(layer.m_currentX, height, layer.m_depth), info.m_width, rightSpeed);
				if (layer.m_isBillboarded)
					decorationBlock.SetForwardVector(-Singleton<REGameBackgroundCamera>.Instance.m_flatForwardDirection);

				SpawnDecorationSprite(info, decorationBlock, referencePosition.x - layer.m_deactivationDistance);

				layer.m_currentX += info.m_width;
				layer.m_decorationBlocks.Add(decorationBlock);
			}
		}
	}

	#endregion
}
