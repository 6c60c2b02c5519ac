/*
 * Moves a 2D character's rigidbody for running, jumping, landing and gravity flips, on top of
 * RECharacterPhysics2D. Init captures the rigidbody's starting gravity scale once, and
 * ResetGravity restores that value later. Run and Jump add forces on each call. Landing is
 * detected two ways: CheckIfStillJumping casts the ground ray at most once per check interval, and
 * OnChildCollisionEnter2D reacts to the feet collider. Both store the ground normal that Jump
 * reads for climbing bonuses. The sign of the gravity scale decides which ray counts as ground and
 * which vertical velocity counts as falling.
 */
using UnityEngine;

public class ARCharacterPhysics2D : RECharacterPhysics2D
{
	public enum ColliderID
	{
		FEET,
		BODY
	}

	[Header("Ground raycast")]
	private ARCharacterRaycast2D m_characterRaycasts;

	[Header("Running")]
	public float m_runningForceCoef = 2000.0f;
	public float m_maxRunForceCoef = 10.0f;
	public float m_runForceCoefJumping = 0.4f;
	[SerializeField]
	private float m_runCoefToBeBlocked = 0.1f;
	private float m_lastRunningSpeed = 0.0f;
	
	[Header("Jumping")]
	public float m_jumpForce = 450.0f;
	public float m_longJumpForce = 20.0f;
	[SerializeField]
	private float m_minTimeBetweenJumpChecks = 0.15f;
	public float m_minTimeForLongJump = 0.2f;
	public float m_maxJumpTime = 1.0f;
	[SerializeField]
	private float m_minClimbingNormalX = -0.1f;
	[SerializeField]
	private float m_maxClimbJumpBonus = 1.3f;
	[SerializeField]
	private float m_climbJumpBonusNormalCoef = 1.0f;
	[SerializeField]
	private float m_jumpCancelMinTime = 0.2f;
	private float m_lastJumpTime;
	private float m_lastJumpCheckTime;
	
	[SerializeField]
	private float m_maxFeetNormalX = 0.4f;
	public float m_maxGroundedDistance = 0.1f;

	private Vector2 m_lastGroundNormal;
	
	/// <summary>
	/// float.MinValue marks the default as not yet captured, so a later Init keeps the first value
	/// even if gravity has since been inverted.
	/// </summary>
	private float m_defaultGravityScale = float.MinValue;

	[SerializeField]
	private REICharacterPhysics.OnGroundCollidedDelegate m_onGroundCollidedDelegate;

	public float ElapsedJumpTime { get { return Time.time - m_lastJumpTime; } }
	
	public void Init(REICharacterPhysics.OnJumpEndDelegate onJumpEndDelegate, ARCharacterRaycast2D characterRaycasts, REICharacterPhysics.OnGroundCollidedDelegate onGroundCollidedDelegate)
	{
		Init();

		if (m_defaultGravityScale == float.MinValue)
		{
			m_defaultGravityScale = m_rigidbody.gravityScale;
		}
		
		m_timeSinceNotOnGround = -1.0f;
		// Starting airborne and jumping means the first ground contact ends the jump and fires the
		// jump-end delegate.
		m_isJumping = true;
		m_lastJumpTime = -1.0f;
		m_isOnTheGround = false;

		m_onJumpEndDelegate = onJumpEndDelegate;
		m_onGroundCollidedDelegate = onGroundCollidedDelegate;

		// Set one interval in the past so the first CheckIfStillJumping is not throttled.
		m_lastJumpCheckTime = -m_minTimeBetweenJumpChecks;

		if (m_characterRaycasts == null)
		{
			m_characterRaycasts = characterRaycasts;
		}

		m_lastRunningSpeed = 0.0f;
		ResetGravity(true);
	}

	private void OnDestroy()
	{
		OnDestroyCommon();
		m_characterRaycasts = null;
		m_onGroundCollidedDelegate = null;
	}
	
	public void Run(float deltaTime, float speed, float groundedSpeed)
	{
		if (speed == 0.0f) 
		{
			return;
		}

		float wantedSpeed = speed;
		if (m_isOnTheGround)
		{
			wantedSpeed += groundedSpeed;
		}

		// The blend shrinks as the target moves away from the last speed, with a floor of 0.4.
		// From last 0 to wanted 5: 1 - 5/5 = 0, so 0.4, and the lerp gives 2. From last 4 to
		// wanted 5: the factor is 0.8, giving 4.8.
		float speedBlendFactor = Mathf.Max(0.4f, 1.0f - (Mathf.Abs(wantedSpeed - m_lastRunningSpeed) / wantedSpeed));
		wantedSpeed = Mathf.Lerp(m_lastRunningSpeed, wantedSpeed, speedBlendFactor);
		// This is the share of the target still missing from the current x velocity. It is
		// positive when the body is too slow and negative when it is too fast, which brakes.
		float speedDiffRatio = (wantedSpeed - m_rigidbody.velocity.x) / (wantedSpeed);

		float appliedForce;
		if (!m_isJumping)
		{
			appliedForce = deltaTime * speedDiffRatio * m_runningForceCoef;
			// The force is bounded by m_maxRunForceCoef times the target; with the default 10 and
			// a target of 2, that is ±20.
			m_rigidbody.AddForce(Mathf.Clamp(appliedForce, -m_maxRunForceCoef * wantedSpeed, m_maxRunForceCoef * wantedSpeed) * Vector2.right);
		}
		else
		{
			// In the air the same force is scaled by m_runForceCoefJumping (0.4 by default).
			appliedForce = deltaTime * speedDiffRatio * m_runningForceCoef * m_runForceCoefJumping;
			m_rigidbody.AddForce(Mathf.Clamp(appliedForce, -m_maxRunForceCoef * wantedSpeed, m_maxRunForceCoef * wantedSpeed) * Vector2.right);
		}

		m_lastRunningSpeed = wantedSpeed;
	}

	public void Jump(float jumpForceCoef, Vector2 jumpDirection, float currentSpeed, bool handleClimbing = true)
	{
		Vector2 vel = m_rigidbody.velocity;
		// Clearing vertical velocity makes the jump height the same whether the body was rising or
		// falling.
		vel.y = 0.0f;
		m_rigidbody.velocity = vel;
		
		m_isJumping = true;
		
		Vector2 jumpFinalDirection = jumpDirection * m_jumpForce * jumpForceCoef;
		if (handleClimbing)
		{
			// On a slope whose normal leans left of m_minClimbingNormalX, lift is boosted. With
			// normal.x -0.5 and coefficient 1, the factor is min(1.5, 1.3) = 1.3.
			if (m_lastGroundNormal.x < m_minClimbingNormalX)
			{
				jumpFinalDirection.y *= Mathf.Min(1.0f - m_lastGroundNormal.x * m_climbJumpBonusNormalCoef, m_maxClimbJumpBonus);
				// When nearly stalled and jumping straight up, a horizontal push is added along
				// the normal's x, which is negative here, and lift grows by 10%.
				if (IsBlocked(currentSpeed) && jumpDirection.y == 1.0f)
				{
					jumpFinalDirection.x = jumpFinalDirection.y * m_lastGroundNormal.x * 2.0f;
					jumpFinalDirection.y *= 1.1f;
				}
			}
		}

		m_rigidbody.AddForce(jumpFinalDirection);
		
		m_lastJumpCheckTime = Time.time;
		m_lastJumpTime = Time.time;
	}

	public void ContinueJump(float elaspedJumpTime, float deltaTime)
	{
		// Extra lift is only added between m_minTimeForLongJump and m_maxJumpTime after takeoff
		// (0.2 to 1.0 s by default).
		if (elaspedJumpTime - m_minTimeForLongJump < 0.0f)
		{
			return;
		}
		
		if (m_maxJumpTime - elaspedJumpTime > 0.0f)
		{
			m_rigidbody.AddForce(Vector2.up * m_longJumpForce * deltaTime);
		}
	}

	public bool IsBlocked(float wantedSpeed)
	{
		// With the default 0.1, the body counts as blocked when its x velocity is below 10% of the
		// wanted speed.
		return m_rigidbody.velocity.x < m_runCoefToBeBlocked * wantedSpeed;
	}
	
	public void CheckIfStillJumping(bool forceCheck = false)
	{
		if (!forceCheck && Time.time - m_lastJumpCheckTime < m_minTimeBetweenJumpChecks)
		{
			return;
		}

		m_lastJumpCheckTime = Time.time;

		int groundRaycastIdx = (int)ARCharacterRaycast2D.RaycastsTypes.FEET;
		// With negative gravity, the raycast entry just after FEET is used as the ground ray.
		if (m_rigidbody.gravityScale < 0.0f)
		{
			++groundRaycastIdx;
		}

		RERaycastInfo2D groundRay = m_characterRaycasts.GetRaycastInfo(groundRaycastIdx);
		groundRay.ForceRaycastNoTrigger(transform.localPosition);

		if (!groundRay.HasHit)
		{
			return;
		}

		float maxGroundedDistance = m_maxGroundedDistance;
		if (groundRay.normal.y != 0.0f)
		{
			// On slopes the tolerance grows by 1/|normal.y|, capped at 1/m_maxFeetNormalX. For 0.1
			// and normal.y 0.8 that is min(0.125, 0.25) = 0.125.
			maxGroundedDistance = Mathf.Min(maxGroundedDistance / Mathf.Abs(groundRay.normal.y), maxGroundedDistance / m_maxFeetNormalX);
		}

		if (groundRay.distance < maxGroundedDistance)
		{
			m_lastGroundNormal = groundRay.normal;
			// Delegates fire only on the change to grounded, not on every check that is already
			// grounded.
			if (m_isJumping || !IsOnTheGround)
			{
				if (m_isJumping && m_onJumpEndDelegate != null)
				{
					m_onJumpEndDelegate();
				}
				m_isJumping = false;
				IsOnTheGround = true;
			}
		}
	}

	public bool IsFalling()
	{
		return Mathf.Sign(m_rigidbody.velocity.y) != GetGravitySign() && !IsOnTheGround;
	}

	public bool IsFalling(float minFallingTime)
	{
		// This also requires minFallingTime to have passed since m_timeSinceNotOnGround.
		return Mathf.Sign(m_rigidbody.velocity.y) != GetGravitySign() && !IsOnTheGround && Time.time - m_timeSinceNotOnGround > minFallingTime;
	}

	public override void OnChildCollisionEnter2D(Collision2D coll, int colliderID)
	{
		if (colliderID == (int)ColliderID.FEET)
		{
			// While grounded, contact only ends a jump older than m_jumpCancelMinTime, so touching
			// the ground right after takeoff does not cancel it.
			if (!IsOnTheGround || (m_isJumping && Time.time - m_lastJumpTime > m_jumpCancelMinTime))
			{
				// Only the first contact is checked; its normal must be mostly vertical to count
				// as ground.
				if (Mathf.Abs(coll.contacts[0].normal.x) < m_maxFeetNormalX)
				{
					m_lastGroundNormal = coll.contacts[0].normal;
					IsOnTheGround = true;
					if (m_isJumping)
					{
						m_isJumping = false;
						if (m_onJumpEndDelegate != null)
						{
							m_onJumpEndDelegate();
						}
					}
					else if (m_onGroundCollidedDelegate != null)
					{
						m_onGroundCollidedDelegate();
					}
				}
			}
		}
	}

	public override void OnChildCollisionExit2D(Collision2D coll, int colliderID)
	{
		if (colliderID == (int)ColliderID.FEET && IsOnTheGround)
		{
			IsOnTheGround = false;
		}
	}



	/* PUBLIC */
	public void InvertGravity(bool useImpulse = true)
	{
		m_rigidbody.gravityScale *= -1.0f;
		
		if (useImpulse)
		{
			m_rigidbody.velocity = Vector2.zero;
			// The flip happens first, so the kick points the way the new gravity pulls, toward the
			// new floor.
			m_rigidbody.AddForce(-m_jumpForce * Mathf.Sign(m_rigidbody.gravityScale) * Vector2.up);
		}

		// The collider parent turns to match, so the feet face the new ground.
		m_collidersParent.up = Vector3.up * Mathf.Sign(m_rigidbody.gravityScale);
	}

	public void ResetGravity(bool changeKinematic = false)
	{
		m_rigidbody.gravityScale = m_defaultGravityScale;
		m_collidersParent.up = Vector3.up;
		if (changeKinematic)
		{
			SetKinematic(false);
		}
	}

	public void SetGravityScale(float gravityScale)
	{
		m_rigidbody.gravityScale = gravityScale;
	}

	public float GetGravityScale()
	{
		return m_rigidbody.gravityScale;
	}

	public float GetGravitySign()
	{
		return Mathf.Sign(m_rigidbody.gravityScale);
	}

	public void AddForce(Vector2 force, ForceMode2D forceMode = ForceMode2D.Force)
	{
		m_rigidbody.AddForce(force, forceMode);
	}

	public void CancelVerticalVelocity()
	{
		// Subtracting the y component keeps x unchanged.
		m_rigidbody.velocity = m_rigidbody.velocity - m_rigidbody.velocity.y * Vector2.up;
	}
	
	public void CancelHorizontallVelocity()
	{
		m_rigidbody.velocity = m_rigidbody.velocity - m_rigidbody.velocity.x * Vector2.right;
	}
	
	public void ResetVelocity()
	{
		m_rigidbody.velocity = Vector2.zero;
	}

	public void SetVelocity(Vector2 velocity)
	{
		m_rigidbody.velocity = velocity;
	}

	public void SetToPosition(Vector3 spawnPosition)
	{
		m_rigidbody.MovePosition(spawnPosition);
	}
}
