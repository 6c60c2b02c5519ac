using UnityEngine;

/// <summary>
/// 2D character physics on the character's Rigidbody2D: ground state, jump state and the collisions of its child
/// colliders, forwarded by RECharacterChildCollider2D.
/// </summary>
public abstract class RECharacterPhysics2D : REICharacterPhysics
{
	/// <summary>
	/// Parent of the child colliders, turned upside down with the gravity.
	/// </summary>
	[SerializeField]
	protected Transform m_collidersParent;

	protected Rigidbody2D m_rigidbody;
	protected bool m_isJumping;
	protected bool m_isOnTheGround;
	/// <summary>
	/// Time at which the body left the ground.
	/// </summary>
	protected float m_timeSinceNotOnGround;
	protected OnJumpEndDelegate m_onJumpEndDelegate;

	public bool IsOnTheGround
	{
		get { return m_isOnTheGround; }
		set
		{
			if (m_isOnTheGround && !value)
			{
				m_timeSinceNotOnGround = Time.time;
			}
			m_isOnTheGround = value;
		}
	}

	public bool IsJumping { get { return m_isJumping; } }

	/// <summary>
	/// The Rigidbody2D sits on the same GameObject as the physics.
	/// </summary>
	public void Init()
	{
		m_rigidbody = GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// A kinematic body keeps still: it is also stopped.
	/// </summary>
	public void SetKinematic(bool isKinematic)
	{
		m_rigidbody.isKinematic = isKinematic;
		if (isKinematic)
		{
			m_rigidbody.velocity = Vector2.zero;
		}
	}

	protected void OnDestroyCommon()
	{
		m_rigidbody = null;
		m_collidersParent = null;
		m_onJumpEndDelegate = null;
	}

	public virtual void OnChildCollisionEnter2D(Collision2D coll, int colliderID)
	{
	}

	public virtual void OnChildCollisionExit2D(Collision2D coll, int colliderID)
	{
	}
}
