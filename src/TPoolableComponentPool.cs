/*
 * Pools a component of type T taken from instances of one prefab, and calls ResetObject whenever
 * an object is filled, created on demand or released. AllocateOrCreate pops an available object,
 * or makes a new one while the total created stays within capacity, and otherwise returns null.
 */
using UnityEngine;

/// <summary>
/// Poolable object pool to use with Components of GameObjects
/// Contrary to the standard pool, which is more made for pooling things such as Monster
/// </summary>
public class TPoolableComponentPool< T > : TObjectPool< T > where T : Component, IPoolableObject 
{
#region members
	protected GameObject	m_prefab;
#endregion members
#region functions
	public TPoolableComponentPool( int size, GameObject prefab, int fillCount = -1 ) : base( size )
	{
		if( fillCount < 0 ) { m_fillCount = size; }
		else { m_fillCount = fillCount; }

		m_prefab = prefab;
		SetSize( size );
	}
	
	protected override void Fill()
	{
		for( int i = 0; i < m_fillCount; ++i )
		{
			GameObject gameObject = GameObject.Instantiate( m_prefab );
			T poolableObject = gameObject.GetComponent< T >();

			m_availableObjects.Add( poolableObject );
			poolableObject.ResetObject();
			++m_addedObjects;
		}
	}
	
	public T AllocateOrCreate()
	{
		if( m_availableObjects.Count == 0 )
		{ 
			if( m_addedObjects + 1 <= m_availableObjects.GetCapacity()  )
			{
				GameObject gameObject = GameObject.Instantiate( m_prefab );
				T poolableObject = gameObject.GetComponent< T >();
				poolableObject.ResetObject();
				++m_addedObjects;
				return poolableObject;
			}
		}
		else 
		{ 
			return (T)m_availableObjects.RemoveLast() ; 
		}
		
		return null;
	}
	
	/// <summary>
	/// Use this instead of Release, which is not overridden here and would return the object
	/// without calling ResetObject.
	/// </summary>
	public void ReleasePoolable( T entry )
	{
		entry.ResetObject();
		base.Release( entry );
	}
	
	/// <summary>
	/// Reads slot 0 without removing it. Allocation pops from the end, so this is the last
	/// available object to be handed out.
	/// </summary>
	public T WatchFirstPoolable()
	{
		return m_availableObjects[ 0 ] as T;
	}
#endregion functions
}
