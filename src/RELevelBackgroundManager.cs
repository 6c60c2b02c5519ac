/*
 * Keeps the background decoration layers aligned with the background camera and returns their
 * blocks to the shared pool. Init caches the negated flat forward and right vectors of the camera
 * and fetches the pool manager. It then either allocates each layer's block buffer, sized by
 * m_maxActiveBlocks, or releases the blocks still held in it before initialising the layer again.
 * Both CleanBackground overloads release every active block and clear the buffers, and they need
 * Init to have created those buffers. The overload taking currentX, like SetBackgroundCurrentX,
 * also resets each layer's m_currentX.
 */
using System;
using UnityEngine;

public class RELevelBackgroundManager : MonoBehaviour
{
	public Transform m_usedCameraTransform;

	[Header("Layers")]
	public RELevelBuilder.DecorationLayers[] m_backgroundLayers;

	protected Vector3 m_cameraForwardVector;

	protected Vector3 m_cameraRightVector;

	protected RELandscapeInfo m_currentLandscape;

	protected RELevelBlocksPoolsManager m_blockPoolsManager;

	protected void OnDestroy()
	{
		m_usedCameraTransform = null;
		if (m_backgroundLayers != null)
		{
			Array.Clear(m_backgroundLayers, 0, m_backgroundLayers.Length);
			m_backgroundLayers = null;
		}
		m_currentLandscape = null;
		m_blockPoolsManager = null;
	}

	public void Init()
	{
		// Runs first so the right vector used later by SetBackgroundCurrentX and
		// CleanBackground(float) is in place.
		UpdateBillboardVectors();
		if (m_blockPoolsManager == null)
		{
			m_blockPoolsManager = Singleton<RELevelBlocksPoolsManager>.Instance;
		}
		for (int i = 0; i < m_backgroundLayers.Length; i++)
		{
			RELevelBuilder.DecorationLayers decorationLayers = m_backgroundLayers[i];
			if (decorationLayers.m_decorationBlocks == null)
			{
				decorationLayers.m_decorationBlocks = new FixedSizeArray<REDecorationBlock>(decorationLayers.m_maxActiveBlocks);
			}
			else
			{
				RELevelBlocksPoolsManager blockPoolsManager = Singleton<RELevelBlocksPoolsManager>.Instance;
				// Blocks left from a previous run go back to the pool before the layer is
				// initialised again; RemoveLast empties the buffer as it goes.
				for (int blockIdx = decorationLayers.m_decorationBlocks.Count - 1; blockIdx > -1; blockIdx--)
				{
					blockPoolsManager.ReleaseDecorationBlock(decorationLayers.m_decorationBlocks.RemoveLast());
				}
			}
			decorationLayers.Init();
		}
	}

	public void SetCurrentLandscape(RELandscapeInfo landscape)
	{
		m_currentLandscape = landscape;
	}

	public void CleanBackground(float currentX)
	{
		for (int i = 0; i < m_backgroundLayers.Length; i++)
		{
			RELevelBuilder.DecorationLayers decorationLayers = m_backgroundLayers[i];
			RELevelBlocksPoolsManager blockPoolsManager = Singleton<RELevelBlocksPoolsManager>.Instance;
			for (int blockIdx = decorationLayers.m_decorationBlocks.Count - 1; blockIdx > -1; blockIdx--)
			{
				blockPoolsManager.ReleaseDecorationBlock(decorationLayers.m_decorationBlocks.Get(blockIdx));
			}
			decorationLayers.m_decorationBlocks.Clear();
			// Example: currentX 10, a right vector x of -1 and a deactivation distance of 5 give
			// m_currentX = 10 * -1 - 5 = -15.
			decorationLayers.m_currentX = currentX * m_cameraRightVector.x - decorationLayers.m_deactivationDistance;
		}
	}

	/// <summary>
	/// Unlike the overload above, this leaves each layer's m_currentX unchanged.
	/// </summary>
	public void CleanBackground()
	{
		for (int i = 0; i < m_backgroundLayers.Length; i++)
		{
			RELevelBuilder.DecorationLayers decorationLayers = m_backgroundLayers[i];
			RELevelBlocksPoolsManager blockPoolsManager = Singleton<RELevelBlocksPoolsManager>.Instance;
			for (int blockIdx = decorationLayers.m_decorationBlocks.Count - 1; blockIdx > -1; blockIdx--)
			{
				blockPoolsManager.ReleaseDecorationBlock(decorationLayers.m_decorationBlocks.Get(blockIdx));
			}
			decorationLayers.m_decorationBlocks.Clear();
		}
	}

	public void SetBackgroundCurrentX(float currentX)
	{
		for (int i = 0; i < m_backgroundLayers.Length; i++)
		{
			RELevelBuilder.DecorationLayers decorationLayers = m_backgroundLayers[i];
			decorationLayers.m_currentX = currentX * m_cameraRightVector.x - decorationLayers.m_deactivationDistance;
		}
	}

	public void UpdateBillboardVectors()
	{
		if (m_usedCameraTransform == null)
		{
			m_usedCameraTransform = Singleton<REGameBackgroundCamera>.Instance.transform;
		}
		// The camera transform is cached only once, but both vectors are read again and negated on
		// every call.
		m_cameraForwardVector = -Singleton<REGameBackgroundCamera>.Instance.m_flatForwardDirection;
		m_cameraRightVector = -Singleton<REGameBackgroundCamera>.Instance.m_flatRightVector;
	}
}
