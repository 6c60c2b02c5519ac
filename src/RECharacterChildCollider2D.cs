using UnityEngine;

/// <summary>
/// Sits on a child collider of a character (FEET, BODY...) and forwards its collisions to the character physics with
/// the collider's ID; the Collision2D counterpart of UnityCustom.ChildTrigger2D.
/// </summary>
public class RECharacterChildCollider2D : MonoBehaviour
{
	[SerializeField]
	private RECharacterPhysics2D m_characterPhysics;
	[SerializeField]
	private int m_colliderID;

	private void OnDestroy()
	{
		m_characterPhysics = null;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		m_characterPhysics.OnChildCollisionEnter2D(coll, m_colliderID);
	}

	private void OnCollisionExit2D(Collision2D coll)
	{
		m_characterPhysics.OnChildCollisionExit2D(coll, m_colliderID);
	}
}
