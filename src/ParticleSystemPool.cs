/*
 * Pools stopped, cleared particle systems made from one prefab, using the same fill-then-allocate
 * flow as the GameObject pool. The prefab's root must carry the ParticleSystem, because
 * GetComponent is called on the new instance.
 */
using UnityEngine;

/// <summary>
/// ParticleSystemPool.
/// </summary>
public class ParticleSystemPool : TObjectPool< ParticleSystem >
{
#region members
	private GameObject	m_fxPrefab;
#endregion members
#region functions
	public ParticleSystemPool( int size, GameObject prefab, int fillCount = -1 ) : base( size )
	{
		if( fillCount < 0 ) { m_fillCount = size; }
		else { m_fillCount = fillCount; }

		m_fxPrefab = prefab;
		SetSize( size );
	}
	
	protected override void Fill()
	{
		for( int i = 0; i < m_fillCount; ++i )
		{
			ParticleSystem particleSystem = GameObject.Instantiate( m_fxPrefab ).GetComponent<ParticleSystem>();
			m_availableObjects.Add( particleSystem );
			// Passing true to Stop and Clear also applies them to child systems, so a pooled
			// effect keeps no leftover particles.
			particleSystem.Stop( true );
			particleSystem.Clear( true );
			++m_addedObjects;
		}
	}
	
	/// <summary>
	/// Stops and clears the system before it goes back into the array, so AllocateOrCreate later
	/// hands out an idle system.
	/// </summary>
	public override void Release( object entry )
	{
		( entry as ParticleSystem ).Stop( true );
		( entry as ParticleSystem ).Clear( true );
		base.Release( entry );
	}
	
	public ParticleSystem AllocateOrCreate()
	{
		if( m_availableObjects.Count == 0 )
		{ 
			if( m_addedObjects + 1 <= m_availableObjects.GetCapacity()  )
			{
				ParticleSystem particleSystem = GameObject.Instantiate( m_fxPrefab ).GetComponent<ParticleSystem>();
				particleSystem.Stop( true );
				particleSystem.Clear( true );
				++m_addedObjects;
				return particleSystem;
			}
		}
		else 
		{ 
			return (ParticleSystem) m_availableObjects.RemoveLast() ; 
		}

		return null;
	}
#endregion functions
}
