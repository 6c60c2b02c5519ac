using UnityEngine;

/// <summary>
/// Obstacle character collider. Collider detecting a character close to a non-deadly obstacle 
/// that sends collision to its main controller.
/// </summary>
public class REObstacleTrigger2D : MonoBehaviour
{
	// FIELDS -----------------------------------------------------
	public REObstacle m_obstacleParent;

	private void OnDestroy()
	{
		m_obstacleParent = null;
	}

	// Charcaters trigger
	private void OnTriggerEnter2D(Collider2D coll)
	{
		m_obstacleParent.OnChildColliderEnter(coll);
	}

	public void OnTriggerExit2D(Collider2D other)
	{
		m_obstacleParent.OnChildColliderExit(other);
	}
}
