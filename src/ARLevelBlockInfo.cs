using UnityEngine;

/// <summary>
/// AR level block: adds the spawn points of group objects, accelerators, jails and cave paints,
/// local to the block.
/// </summary>
public class ARLevelBlockInfo : RELevelBlockInfo
{
	[Header("Group objects")]
	public ARGroupObjectSpawnInfo[] m_groupObjectsSpawnInfo;

	[Header("Accelerators")]
	public ARAcceleratorSpawnInfo[] m_acceleratorsSpawnInfo;

	[Header("Jails")]
	public ARJailSpawnInfo[] m_jailsSpawnInfo;

	[Header("Cave paints")]
	public Vector3[] m_paintsLocalPositions;

	void OnDestroy()
	{
		OnDestroyCommon();

		m_groupObjectsSpawnInfo = null;
		m_acceleratorsSpawnInfo = null;
		m_jailsSpawnInfo = null;
		m_paintsLocalPositions = null;
	}
}
