using UnityEngine;

/// <summary>
/// Obstacle collider2D. Collider2D for deadly traps 
/// that sends collision to its main controller.
/// </summary>
public class REObstacleCollider2D : MonoBehaviour
{
	// FIELDS -----------------------------------------------------
	public REObstacle m_obstacleParent;

	private void OnDestroy()
	{
		m_obstacleParent = null;
	}

	#region Callbacks
	/// <summary>
	/// m_obstacleParent must be assigned; contacts are forwarded to it for kill and slow handling.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D coll)
	{
		m_obstacleParent.OnChildColliderEnter(coll.collider);
	}
	#endregion

	public void OnCollisionExit2D(Collision2D coll)
	{
		m_obstacleParent.OnChildColliderExit(coll.collider);
	}
}
