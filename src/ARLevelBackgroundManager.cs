/// <summary>
/// Streams background decoration blocks along the camera's right axis in two passes per update. The
/// first pass walks every background layer and returns to the pool each block whose local x has
/// fallen more than the layer's deactivation distance behind the reference position; it
/// re-billboards the remaining blocks toward the camera. The second pass fills each enabled layer
/// ahead of the reference position, up to its activation distance, with randomly chosen pooled
/// blocks. Both methods share the inherited layer array, pool manager, current landscape and camera
/// vectors. UpdateManagerDemo repeats the same passes but uses raw layer depth and has no vertical
/// offset.
/// </summary>
public class ARLevelBackgroundManager : RELevelBackgroundManager {
	public void UpdateManager(UnityEngine.Vector3 referencePosition, float currentY = 0f) {
		UnityEngine.Vector3 currentScreenPosition = m_usedCameraTransform.position;

		for (int i = 0, imax = m_backgroundLayers.Length; i < imax; ++i) {
			RELevelBuilder.DecorationLayers decorationLayer = m_backgroundLayers[i];
			// The layer depth is divided by the camera forward z, so depth 20 with forward.z 0.5
			// gives 40 along the forward vector.
			float heightPosition = decorationLayer.m_depth / m_cameraForwardVector.z;
			float farthestX = referencePosition.x - decorationLayer.m_deactivationDistance;
			int nbDecorationBlocks = decorationLayer.m_decorationBlocks.Count;
			// Iterating backwards makes swap-with-last removal safe: the element swapped into slot
			// j comes from the end, which has already been visited.
			for (int j = nbDecorationBlocks - 1; j > -1; --j) {
				REDecorationBlock decorationBlock = decorationLayer.m_decorationBlocks.Get(j);
				// With reference x 100 and deactivation distance 30, farthestX is 70, so a block
				// at x 65 is released and a block at x 75 is kept.
				if (decorationBlock.transform.localPosition.x < farthestX) {
					m_blockPoolsManager.ReleaseDecorationBlock(decorationBlock);
					// Swapping with the last element before removing it keeps removal constant
					// time, but the order of the blocks in the list is not preserved.
					decorationLayer.m_decorationBlocks.SwapWithLast(j);
					decorationLayer.m_decorationBlocks.RemoveLast();
				}
				else {
					if (!decorationLayer.m_isMoving) {
						decorationBlock.UpdateBillboardedBlock(currentScreenPosition, m_cameraForwardVector, heightPosition);
					}
					else {
						// Moving layers receive the raw depth and the right vector instead of the
						// precomputed height.
						decorationBlock.UpdateMovingBillboardedBlock(currentScreenPosition, m_cameraForwardVector, decorationLayer.m_depth, m_cameraRightVector);
					}
				}
			}
		}

		// Index l addresses the landscape's background layers. Its destination ID picks which
		// entry of m_backgroundLayers to fill, and a negative ID means the same index. The loop
		// stops once the landscape has no more layers.
		for (int lmax = m_backgroundLayers.Length, l = 0; l < lmax; ++l) {
			if (m_currentLandscape.m_backgroundsLayers.Length <= l) {
				break;
			}
			int decorationLayerID = m_currentLandscape.m_backgroundsLayers[l].m_destinationLayerID;
			if (decorationLayerID < 0) {
				decorationLayerID = l;
			}
			RELevelBuilder.DecorationLayers curBackgroundLayer = m_backgroundLayers[decorationLayerID];
			if (!curBackgroundLayer.m_isEnabled) {
				continue;
			}
			float height = curBackgroundLayer.m_depth / m_cameraForwardVector.z;
			float maxX = referencePosition.x + curBackgroundLayer.m_activationDistance;

			// m_currentX is the layer's fill cursor. With reference x 100, activation 50 and
			// cursor 120, maxX is 150. Two blocks of width 20 are placed at 120 and 140, which
			// leaves the cursor at 160 and ends the loop.
			while (curBackgroundLayer.m_currentX < maxX) {
				REResourcesManager resourcesManager = REResourcesManager.Instance;
				//Select a random background block that is used to compose the level layer
				REDecorationBlockInfo randomBackgroundBlockInfo = resourcesManager.m_decorationBlocksGlobalInfos.GetDecorationBlockInfo(m_currentLandscape.GetRandomBackgroundBlockInfoID(l));
				int backgroundBlockID = randomBackgroundBlockInfo.m_decorationBlockID;
				REDecorationBlock decorationBlock = m_blockPoolsManager.GetDecorationBlock(backgroundBlockID);
				// When the pool yields nothing, filling of this layer stops for this update. The
				// cursor is unchanged, so the next update tries again from the same x.
				if (decorationBlock == null) {
					break;
				}

				//Assign material
				((ARLevelMaterialsManager) RELevelMaterialsManager.Instance).SetDecorationBlockMaterials(decorationBlock);

				//Keep track of last decoration block info used
				curBackgroundLayer.m_lastDecorationInfoUsed = randomBackgroundBlockInfo;

				//Compute new block position
				UnityEngine.Vector3 newBlockPosition = m_cameraRightVector * curBackgroundLayer.m_currentX +
				                        m_cameraForwardVector * height + UnityEngine.Vector3.up * currentY;

				//Check if necessary to add random height offset
				if (curBackgroundLayer.m_useRandomHeight) {
					// The random offset is added on top of currentY, which is already in the
					// position.
					newBlockPosition = newBlockPosition + UnityEngine.Vector3.up *
						UnityEngine.Random.Range(curBackgroundLayer.m_heightRange.x, curBackgroundLayer.m_heightRange.y);
				}

				if (!curBackgroundLayer.m_isMoving) {
					decorationBlock.ActiveBillboarded(newBlockPosition,
						currentScreenPosition, m_cameraForwardVector, height);
				}
				else {
					// Each moving block draws its own speed from m_speedRange when it is
					// activated.
					decorationBlock.ActiveBillboarded(newBlockPosition,
						currentScreenPosition, m_cameraForwardVector, curBackgroundLayer.m_depth,
						UnityEngine.Random.Range(curBackgroundLayer.m_speedRange.x, curBackgroundLayer.m_speedRange.y));
				}

				decorationBlock.SetForwardVector(m_cameraForwardVector);

				//Set position update
				curBackgroundLayer.m_currentX += randomBackgroundBlockInfo.m_width;

				curBackgroundLayer.m_decorationBlocks.Add(decorationBlock);

				// The transform of the most recently placed block is recorded along with its info
				// above.
				curBackgroundLayer.m_lastDecorationBlockAddedTransform = decorationBlock.transform;
			}
		}
	}

	public void UpdateManagerDemo(UnityEngine.Vector3 referencePosition) {
		UnityEngine.Vector3 currentScreenPosition = m_usedCameraTransform.position;

		for (int i = 0; i < m_backgroundLayers.Length; ++i) {
			RELevelBuilder.DecorationLayers decorationLayer = m_backgroundLayers[i];
			float farthestX = referencePosition.x - decorationLayer.m_deactivationDistance;
			int nbDecorationBlocks = decorationLayer.m_decorationBlocks.Count;
			for (int j = nbDecorationBlocks - 1; j > -1; --j) {
				REDecorationBlock decorationBlock = decorationLayer.m_decorationBlocks.Get(j);
				if (decorationBlock.transform.localPosition.x < farthestX) {
					m_blockPoolsManager.ReleaseDecorationBlock(decorationBlock);
					decorationLayer.m_decorationBlocks.SwapWithLast(j);
					decorationLayer.m_decorationBlocks.RemoveLast();
				}
				else {
					if (!decorationLayer.m_isMoving) {
						// Unlike UpdateManager, static blocks here receive the raw layer depth
						// rather than depth divided by forward z.
						decorationBlock.UpdateBillboardedBlock(currentScreenPosition, m_cameraForwardVector, decorationLayer.m_depth);
					}
					else {
						decorationBlock.UpdateMovingBillboardedBlock(currentScreenPosition, m_cameraForwardVector, decorationLayer.m_depth, m_cameraRightVector);
					}
				}
			}
		}

		for (int l = 0; l < m_backgroundLayers.Length; ++l) {
			if (m_currentLandscape.m_backgroundsLayers.Length <= l) {
				break;
			}
			int decorationLayerID = m_currentLandscape.m_backgroundsLayers[l].m_destinationLayerID;
			if (decorationLayerID < 0) {
				decorationLayerID = l;
			}
			RELevelBuilder.DecorationLayers curBackgroundLayer = m_backgroundLayers[decorationLayerID];
			if (!curBackgroundLayer.m_isEnabled) {
				continue;
			}
			float backgroundDepth = curBackgroundLayer.m_depth;
			float backgroundDistance = curBackgroundLayer.m_activationDistance;
			float maxX = referencePosition.x + backgroundDistance;
			while (curBackgroundLayer.m_currentX < maxX) {
				REResourcesManager resourcesManager = REResourcesManager.Instance;
				//Select a random background block that is used to compose the level layer
				REDecorationBlockInfo randomBackgroundBlockInfo = resourcesManager.m_decorationBlocksGlobalInfos.GetDecorationBlockInfo(m_currentLandscape.GetRandomBackgroundBlockInfoID(l));
				int backgroundBlockID = randomBackgroundBlockInfo.m_decorationBlockID;
				REDecorationBlock decorationBlock = m_blockPoolsManager.GetDecorationBlock(backgroundBlockID);
				if (decorationBlock == null) {
					break;
				}

				//Assign material
				((ARLevelMaterialsManager) RELevelMaterialsManager.Instance).SetDecorationBlockMaterials(decorationBlock);

				//Keep track of last decoration block info used
				curBackgroundLayer.m_lastDecorationInfoUsed = randomBackgroundBlockInfo;

				//Compute new block position
				UnityEngine.Vector3 newBlockPosition = m_cameraRightVector * curBackgroundLayer.m_currentX +
				                        m_cameraForwardVector * backgroundDepth;

				//Check if necessary to add random height offset
				if (curBackgroundLayer.m_useRandomHeight) {
					newBlockPosition = newBlockPosition + UnityEngine.Vector3.up *
						UnityEngine.Random.Range(curBackgroundLayer.m_heightRange.x, curBackgroundLayer.m_heightRange.y);
				}

				// Both static and moving blocks are activated with the same raw depth.
				if (!curBackgroundLayer.m_isMoving) {
					decorationBlock.ActiveBillboarded(newBlockPosition,
						currentScreenPosition, m_cameraForwardVector, backgroundDepth);
				}
				else {
					decorationBlock.ActiveBillboarded(newBlockPosition,
						currentScreenPosition, m_cameraForwardVector, backgroundDepth,
						UnityEngine.Random.Range(curBackgroundLayer.m_speedRange.x, curBackgroundLayer.m_speedRange.y));
				}

				decorationBlock.SetForwardVector(m_cameraForwardVector);

				//Set position update
				curBackgroundLayer.m_currentX += randomBackgroundBlockInfo.m_width;

				curBackgroundLayer.m_decorationBlocks.Add(decorationBlock);

				curBackgroundLayer.m_lastDecorationBlockAddedTransform = decorationBlock.transform;
			}
		}
	}
}
