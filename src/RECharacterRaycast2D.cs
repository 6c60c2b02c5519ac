using UnityEngine;

/// <summary>
/// The rays a character casts, indexed by the derived class's raycast types.
/// </summary>
public class RECharacterRaycast2D : MonoBehaviour
{
	[SerializeField]
	protected RERaycastInfo2D[] m_raycastInfo;

	private void OnDestroy()
	{
		m_raycastInfo = null;
	}

	public RERaycastInfo2D GetRaycastInfo(int idx)
	{
		return m_raycastInfo[idx];
	}
}
