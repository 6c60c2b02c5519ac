/*
 * Pools inactive instances of one prefab on top of the shared ObjectPool storage. The constructor
 * stores the fill count and the prefab before calling SetSize, because SetSize calls Fill, which
 * reads both.
 */
using UnityEngine;

/// <summary>
/// GameObjectPool for pooling things such as monsters.
/// </summary>
public class GameObjectPool : TObjectPool< GameObject >
{
	#region members
	private GameObject									m_gameObjectPrefab;
	#endregion members
	#region functions
	public GameObjectPool( int size, GameObject prefab, int fillCount = -1 ) : base( size )
	{
		// A negative fill count, including the default -1, pre-creates a full pool, and 0
		// pre-creates nothing.
		if( fillCount < 0 ) { m_fillCount = size; }
		else { m_fillCount = fillCount; }

		m_gameObjectPrefab = prefab;
		SetSize( size );
	}
	
	protected override void Fill()
	{
		for( int i = 0; i < m_fillCount; ++i )
		{
			GameObject gameObject = GameObject.Instantiate( m_gameObjectPrefab );
			m_availableObjects.Add( gameObject );
			gameObject.SetActive( false );
			++m_addedObjects;
		}
	}

	public GameObject AllocateOrCreate()
	{
		if( m_availableObjects.Count == 0 )
		{ 
			// Makes a new object only while the total created stays within capacity. With size 4
			// and fillCount 2, two more can be made, and after that this returns null.
			if( m_addedObjects + 1 <= m_availableObjects.GetCapacity()  )
			{
				GameObject gameObject = GameObject.Instantiate( m_gameObjectPrefab );		
				gameObject.SetActive( false );
				++m_addedObjects;
				return gameObject;
			}
		}
		else { return m_availableObjects.RemoveLast() as GameObject; }

		return null;
	}

	public override void Release( object entry )
	{
		( entry as GameObject ).SetActive( false );
		base.Release( entry );
	}
	#endregion functions
}
