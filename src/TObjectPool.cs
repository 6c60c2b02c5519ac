using UnityEngine;

/// <summary>
/// Poolable object pool to use with Objects implementing the IPoolableObject interface.
/// </summary>
public abstract class TObjectPool< T > : ObjectPool
{
#region members
#endregion members
#region functions
	public TObjectPool()
	{
	}
	
	public TObjectPool( int size ) : base( size )
	{
	}

	/// <summary>
	/// The cast fails when the stored object is not a T.
	/// </summary>
	public T Allocate()
	{
		return ( T ) base.Allocate();
	}

	/// <summary>
	/// Leaves the pool unusable. Any later call throws.
	/// </summary>
	public void Destroy()
	{
		m_availableObjects.Clear();
		m_availableObjects = null;
	}
#endregion functions
}
