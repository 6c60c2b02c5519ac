using System;

/// <summary>
/// Utility class, standard Array is slow when Array.Resizing
/// </summary>
public class FixedSizeArray<T>
{
	#region members
	private T[] m_contents;
	
	private int m_iCount;
	#endregion members
	
	#region functions
	public FixedSizeArray( int size )
	{
		m_contents = new T[ size ];
		m_iCount = 0;
	}
	
	public void Add( T objectToAdd )
	{
		// Adds beyond capacity are silently dropped.
		if( m_iCount < m_contents.Length )
		{
			m_contents[ m_iCount ] = objectToAdd;
			++m_iCount;
		}
	}
	
	public void RemoveWithShifting( int index )
	{
		// Negative indices are not checked, and one throws inside the loop.
		if( index < m_iCount )
		{
			for( int i = index ; i < m_iCount; ++i )
			{ 
				// Shifts later entries down one place and defaults the freed last slot. For
				// example, removing index 1 from [a,b,c] gives [a,c,_].
				if( i+1 < m_contents.Length && ( i + 1 ) < m_iCount )
				{
					m_contents[ i ] = m_contents[ i +1 ]; 
				}
				else
				{
					m_contents[ i ] = default( T ); 
				}

			}
			--m_iCount;
		}
	}
	
	/// <summary>
	/// Fast remove, one-digit swap
	/// </summary>
	public void Remove( int index )
	{
		// Does not keep order. The last entry moves into the removed slot.
		if( index < m_iCount )
		{
			SwapWithLast( index ); // destroyed T is the last
			
			m_contents[ m_iCount - 1 ] = default( T ); // could be the same as prev swapped T
			--m_iCount;
		}
	}
	
	/// <summary>
	/// Return deleted entry
	/// </summary>
	public T RemoveLast()
	{
		T	desiredReturn;
		desiredReturn = default( T );
		if( m_iCount > 0 )
		{
			desiredReturn = m_contents[ m_iCount - 1 ]; 
			m_contents[ m_iCount - 1 ] = default( T ); // erase last unique item
			--m_iCount;
		}

		return desiredReturn;
	}
	
	/// <summary>
	/// Swap the entry at the given index with the last one
	/// </summary>
	public void SwapWithLast( int index )
	{
		// Does nothing when the index is already the last one.
		if( m_iCount > 0 && index < m_iCount - 1 )
		{
			T skippedEntry = m_contents[ m_iCount - 1 ];
			m_contents[ m_iCount - 1 ] = m_contents[ index ];
			m_contents[ index ] = skippedEntry;
		}
	}

	/// <summary>
	/// Swap the entry at the given index with the last one
	/// Then, Remove the last entry
	/// </summary>
	public T SwapWithLastAndRemove( int index )
	{
		T desiredReturn; 
		desiredReturn = default( T );
		
		if( m_iCount > 0 && index < m_iCount )
		{
			T skippedEntry = m_contents[ m_iCount - 1 ];
			desiredReturn = m_contents[ index ];

			m_contents[ index ] = skippedEntry;
			m_contents[ m_iCount - 1 ] = default( T );
			--m_iCount;
		}

		return desiredReturn;
	}

	public void Swap( int index1, int index2 ) 
	{
		// index1 must be below count - 1, so the last entry can be index2 but never index1.
		if( m_iCount > 0 && index1 < m_iCount - 1 && index2 < m_iCount && index1 != index2 )
		{
			T skippedEntry = m_contents[ index2 ];
			m_contents[ index2 ] = m_contents[ index1 ];
			m_contents[ index1 ] = skippedEntry;
		}
	}

	public void Set( int index, T objectToSet ) 
	{
		if( index < m_iCount )
		{
			m_contents[ index ] = objectToSet;
		}
	}
	
	public void Clear()
	{
		// erase object contents
		for( int i = 0; i < m_iCount; ++i ) { m_contents[ i ] = default( T ); }
		m_iCount = 0;
	}
	#endregion functions
	
	#region getters/setters
	public T Get( int index ) 
	{
		// No bounds check against the count, so slots past the count return default.
		return m_contents[ index ];
	}

	public T GetSafe( int index ) 
	{
		T desiredObject = default( T );
		if( index < m_iCount && index >= 0 ) 
		{
			desiredObject = m_contents[ index ];
		}

		return desiredObject;
	}

	public T this[ int i ] 
	{
		get { return m_contents[ i ]; }
		set { m_contents[ i ] = value; }
	}
	
	/// <returns>
	/// If found, the found index; if not, -1
	/// </returns>
	public int Find( T objectToFind ) 
	{
		int foundIndex = -1;
		for( int i = 0; i < m_iCount; ++i) 
		{
			// Calls Equals on each stored entry. A null entry inside the count throws.
			if( m_contents[ i ].Equals( objectToFind ) ) 
			{
				foundIndex = i;
				break;
			}
		}
		return foundIndex;
	}
	
	public int Count { get { return m_iCount; } }

	public T GetLast()
	{
		// Throws when the array is empty.
		return m_contents[ m_iCount - 1 ];
	}
	
	public int GetCapacity()
	{
		return m_contents.Length;
	}
	#endregion getters/setters
}
