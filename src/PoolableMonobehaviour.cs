using UnityEngine;

/// <summary>
/// Utility class so the TObjectPool can instantiate without parameters
/// </summary>
public abstract class PoolableMonobehaviour : MonoBehaviour, IPoolableObject
{
	#region members
	[System.NonSerialized]
	public int 		m_poolID;
	#endregion members
	#region functions
	/// <summary>
	/// Called whenever the object enters or returns to a pool.
	/// </summary>
	public abstract void ResetObject();
	#endregion functions
}
