/*
 * Holds the available objects in a fixed-capacity array that SetSize builds before it calls the
 * subclass Fill to populate it. Allocate pops the last entry and Release appends one, so objects
 * come back out last-in first-out.
 */
using UnityEngine;

/// <summary>
/// Base ObjectPool.
/// </summary>
public abstract class ObjectPool 
{
#region members
	protected const int					C_DEFAULT_SIZE = 32;
	
	protected FixedSizeArray< object >	m_availableObjects;
	
	protected int						m_iSize;
	protected int						m_fillCount;
	protected int						m_addedObjects;
#endregion members
#region functions
	public ObjectPool()
	{
	}
	
	public ObjectPool( int size )
	{
	}

	protected object Allocate()
	{
		return m_availableObjects.RemoveLast();
	}
	
	public virtual void Release( object entry )
	{
		m_availableObjects.Add( entry );
	}

	/// <summary>
	/// Reports capacity minus the waiting entries, so with size 8 and 3 waiting it returns 5.
	/// </summary>
	public int GetAllocatedCount() { return m_availableObjects.GetCapacity() - m_availableObjects.Count; }
	
	protected void SetSize( int size )
	{
		m_iSize = size;
		
		m_availableObjects = new FixedSizeArray< object >( m_iSize );
		
		Fill();
	}

	protected FixedSizeArray< object > GetAvailables()
	{
		return m_availableObjects;
	}

	protected abstract void Fill();
#endregion functions
#region getter/setter
	public int GetSize()
	{
		return m_iSize;
	}

	public int GetAvailableItemsCnt() { return m_availableObjects.Count; }
#endregion
}
