using System;
using UnityEngine;

/// <summary>
/// A character of the group. It drives its physics, rays, animations, sounds, shadow, FX and renderers, and jumps
/// where the group's jumps were made, by the rules of the landscape it runs in.
/// </summary>
public class ARPlayableCharacter : REIPlayableCharacter
{
	/// <summary>
	/// What killed a character. ARCharactersManager.DeathTypes takes these values, and REObstacle.m_deathType holds one
	/// of them (2, OBSTACLE, by default).
	/// </summary>
	public enum DeathOrigins
	{
		VOID = 0,
		WATERFALL = 1,
		OBSTACLE = 2,
		GROUPOBJECT = 3,
		LAVA_WAVE = 4,
		AVALANCHE = 5,
		TSUNAMI = 6,
		ACCELERATOR = 7
	}

	#region Fields
	[Header("Parts")]
	[SerializeField]
	private ARCharacterPhysics2D m_physics;
	[SerializeField]
	private ARCharacterRaycast2D m_raycasts;
	[SerializeField]
	private ARPlayableCharacterAnimations m_animations;
	[SerializeField]
	private ARPlayableCharacterSounds m_sounds;
	[SerializeField]
	private REShadowManager2D m_shadow;
	[SerializeField]
	private RECharacterFX m_fx;
	[SerializeField]
	private RECharacterRenderers m_renderers;

	[Header("Jumps")]
	[SerializeField]
	private float m_doubleJumpForceCoef = 0.8f;
	[SerializeField]
	private float m_samouraiSlashDuration = 0.3f;

	[NonSerialized]
	public bool m_isAlive;
	/// <summary>
	/// Speed added on the ground by the accelerator pad the character is on, 0 off the pads.
	/// </summary>
	[NonSerialized]
	public float m_acceleratorSpeed;
	[NonSerialized]
	public float m_deathTime;

	private ARCharactersManager m_charactersManager;
	private ARLandscapeInfo m_landscape;
	private ARInGameManager.GameplayTypes m_gameplay;
	private float m_speedCoef = 1.0f;
	private Vector2 m_jumpDirection = Vector2.up;
	private bool m_areJumpsDisabled;
	private bool m_hasDoubleJumped;
	/// <summary>
	/// Slot of the last group jump this character made or passed.
	/// </summary>
	private int m_lastJumpID;
	private REJumpInfo m_currentJump;
	private float m_runStartTime;
	private int m_currentSkinID = -1;
	private float m_samouraiSlashEndTime = -1.0f;
	#endregion

	#region MonoBehaviour
	private void OnDestroy()
	{
		m_physics = null;
		m_raycasts = null;
		m_animations = null;
		m_sounds = null;
		m_shadow = null;
		m_fx = null;
		m_renderers = null;
		m_charactersManager = null;
		m_landscape = null;
		m_currentJump = null;
	}
	#endregion

	#region Lifecycle
	/// <summary>
	/// Returns the character whose body the collider belongs to, null for anything else.
	/// </summary>
	public static ARPlayableCharacter GetCharacterFromCollider(Collider2D collider)
	{
		Rigidbody2D body = collider.attachedRigidbody;
		return body != null ? body.GetComponent<ARPlayableCharacter>() : null;
	}

	/// <summary>
	/// Puts the character in the run at position. It follows the group jumps after lastJumpID, and starts running
	/// after runDelay seconds.
	/// </summary>
	public void Init(ARCharactersManager charactersManager, Vector3 position, float speed, int lastJumpID, ARLandscapeInfo landscape, int skinID, bool playSpawnSound, float runDelay)
	{
		gameObject.SetActive(true);
		transform.localPosition = position;

		m_charactersManager = charactersManager;
		m_isAlive = true;
		m_acceleratorSpeed = 0.0f;
		m_areJumpsDisabled = false;
		m_hasDoubleJumped = false;
		m_lastJumpID = lastJumpID;
		m_currentJump = null;
		m_runStartTime = Time.time + runDelay;
		m_samouraiSlashEndTime = -1.0f;

		m_physics.Init(OnJumpEnd, m_raycasts, OnGroundCollided);
		m_animations.Init();
		m_sounds.Init(true);
		m_fx.Init();
		m_fx.PlayAllFx();
		m_renderers.Enable();
		m_shadow.Init(m_raycasts.GetGroundRaycastInfo());
		ChangeSkin(skinID);

		m_landscape = null;
		m_gameplay = ARInGameManager.GameplayTypes.NORMAL;
		ChangeLandscape(landscape);

		m_physics.SetVelocity(runDelay > 0.0f ? Vector2.zero : Vector2.right * speed * m_speedCoef);

		if (playSpawnSound)
		{
			m_sounds.PlaySpawnSound();
		}
	}

	public override void ResetObject()
	{
		m_isAlive = false;
		m_sounds.StopAllSounds();
		m_fx.StopAllFx();
		m_renderers.Disable();
		m_shadow.Disable();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The body stops where it is and disappears; the manager releases it a little later.
	/// </summary>
	public void Kill()
	{
		m_isAlive = false;
		m_deathTime = Time.time;
		m_physics.SetKinematic(true);
		m_renderers.Disable();
		m_shadow.Disable();
		m_fx.StopAllFx();
		m_sounds.PlayDeathSound();
	}

	public void ChangeSkin(int skinID)
	{
		if (skinID != m_currentSkinID)
		{
			m_currentSkinID = skinID;
			(Singleton<REResourcesManager>.Instance.m_charactersFactoryCenter as ARPlayableCharacterFactoryCenter).ChangeConfig(this, skinID);
		}
	}

	/// <summary>
	/// Takes the landscape's gameplay rules: speed, gravity, jump direction, size and move animation.
	/// </summary>
	public override void ChangeLandscape(RELandscapeInfo newLandscape)
	{
		if (newLandscape == m_landscape)
		{
			return;
		}

		ARInGameManager.GameplayTypes lastGameplay = m_gameplay;
		m_landscape = newLandscape as ARLandscapeInfo;
		m_gameplay = m_landscape.GetGameplayType();
		ARILandscapeGameplayInfo gameplayInfo = m_landscape.m_specificGameplayInfo;

		m_speedCoef = m_landscape.GetCharactersSpeedCoef();
		m_areJumpsDisabled = false;
		m_jumpDirection = Vector2.up;
		m_physics.ResetGravity();
		float scale = 1.0f;

		switch (m_gameplay)
		{
			case ARInGameManager.GameplayTypes.FLAPPY_BIRD:
				m_jumpDirection = (gameplayInfo as ARFlappyGameplayInfo).m_jumpForceCoef;
				break;

			case ARInGameManager.GameplayTypes.FLYING:
				m_jumpDirection = (gameplayInfo as ARFlyingGameplayInfo).m_jumpForceCoef;
				break;

			case ARInGameManager.GameplayTypes.ICE_SPIKES:
				m_jumpDirection = (gameplayInfo as ARIceSpikesGameplayInfo).m_jumpForceCoef;
				break;

			case ARInGameManager.GameplayTypes.GRAVITY:
				m_physics.SetGravityScale(m_physics.GetGravityScale() * (gameplayInfo as ARGravityGameplayInfo).m_gravityScale);
				break;

			case ARInGameManager.GameplayTypes.TSUNAMI:
				m_animations.OnTsunamiBegin();
				break;

			case ARInGameManager.GameplayTypes.SAMOURAI:
				scale = (gameplayInfo as ARSamouraiGameplayInfo).m_charactersScale;
				m_animations.OnSamouraiBegin();
				m_animations.OnSamouraiIdleBegin();
				break;
		}

		if (lastGameplay == ARInGameManager.GameplayTypes.SAMOURAI && m_gameplay != ARInGameManager.GameplayTypes.SAMOURAI)
		{
			m_animations.OnSamouraiIdleEnd();
		}

		transform.localScale = Vector3.one * scale;
		m_animations.OnMoveTypeChanged(gameplayInfo != null ? (int)gameplayInfo.m_moveType : 0);
	}
	#endregion

	#region Update
	/// <summary>
	/// Runs at speed times the landscape's coefficient, plus catchUpSpeed, and takes the group jumps it reaches.
	/// </summary>
	public void UpdateCharacter(float deltaTime, float speed, float catchUpSpeed, REGroupJumpManager groupJumpManager)
	{
		float runSpeed = speed * m_speedCoef + catchUpSpeed;

		REJumpInfo nextJump = groupJumpManager.GetNextJump(m_lastJumpID);
		if (nextJump != null && transform.position.x >= nextJump.jumpStartPosition.x)
		{
			// A jump the character cannot make where it is, is passed.
			m_lastJumpID = nextJump.jumpID;
			if (CanJump())
			{
				Jump(nextJump, runSpeed);
			}
		}

		if (Time.time >= m_runStartTime)
		{
			m_physics.Run(deltaTime, runSpeed, m_acceleratorSpeed);
		}

		// The jump goes higher as long as the touch that made it was held.
		if (m_currentJump != null && m_physics.IsJumping && (m_currentJump.jumpTotalTime < 0.0f || m_physics.ElapsedJumpTime < m_currentJump.jumpTotalTime))
		{
			m_physics.ContinueJump(m_physics.ElapsedJumpTime, deltaTime);
		}
		m_physics.CheckIfStillJumping();

		if (m_gameplay == ARInGameManager.GameplayTypes.FLYING)
		{
			ARFlyingGameplayInfo flyingInfo = m_landscape.m_specificGameplayInfo as ARFlyingGameplayInfo;
			if (transform.position.y < flyingInfo.m_maxHeight)
			{
				m_physics.AddForce(Vector2.up * flyingInfo.m_floatingForce * deltaTime);
			}
		}

		if (m_samouraiSlashEndTime > 0.0f && Time.time > m_samouraiSlashEndTime)
		{
			m_samouraiSlashEndTime = -1.0f;
			if (m_gameplay == ARInGameManager.GameplayTypes.SAMOURAI)
			{
				m_animations.OnSamouraiIdleBegin();
			}
		}

		m_shadow.UpdateShadow(transform.position, m_physics.IsOnTheGround);
	}
	#endregion

	#region Jumps
	/// <summary>
	/// On the ground any gameplay jumps (the gravity one turns gravity over); in the air a flying character flaps
	/// again, the others jump once more.
	/// </summary>
	public bool CanJump()
	{
		if (m_areJumpsDisabled)
		{
			return false;
		}

		return m_physics.IsOnTheGround || (m_gameplay != ARInGameManager.GameplayTypes.GRAVITY && (IsFlying() || !m_hasDoubleJumped));
	}

	/// <summary>
	/// Returns true for a double jump.
	/// </summary>
	public bool Jump(REJumpInfo jumpInfo, float speed)
	{
		m_lastJumpID = jumpInfo.jumpID;
		m_currentJump = jumpInfo;

		if (m_gameplay == ARInGameManager.GameplayTypes.GRAVITY)
		{
			m_physics.InvertGravity();
			return false;
		}

		if (m_physics.IsOnTheGround || IsFlying())
		{
			m_physics.Jump(1.0f, m_jumpDirection, speed);
			m_animations.OnJumpBegin();
			return false;
		}

		m_hasDoubleJumped = true;
		m_physics.Jump(m_doubleJumpForceCoef, m_jumpDirection, speed, false);
		m_animations.OnDoubleJumpBegin();
		return true;
	}

	/// <summary>
	/// Jumps stay off until the next landscape.
	/// </summary>
	public void DisableJumps()
	{
		m_areJumpsDisabled = true;
	}

	private bool IsFlying()
	{
		return m_gameplay == ARInGameManager.GameplayTypes.FLAPPY_BIRD || m_gameplay == ARInGameManager.GameplayTypes.FLYING;
	}

	private void OnJumpEnd()
	{
		if (m_hasDoubleJumped)
		{
			m_animations.OnDoubleJumpEnd();
		}
		m_hasDoubleJumped = false;
		m_currentJump = null;
		m_animations.OnJumpEnd();
		m_charactersManager.OnCharacterJumpEnd(this);
	}

	private void OnGroundCollided()
	{
		m_hasDoubleJumped = false;
		m_animations.OnJumpEnd();
	}
	#endregion

	#region Actions
	public void OnEat(UnityEngine.Object eatenObject, bool playSound)
	{
		m_animations.StartEatAnimation();
		if (playSound)
		{
			m_sounds.PlayEatSound();
		}
	}

	/// <summary>
	/// The samourai leaves its guard to slash, and takes it again after m_samouraiSlashDuration.
	/// </summary>
	public void SamouraiSlash()
	{
		m_animations.OnSamouraiIdleEnd();
		m_samouraiSlashEndTime = Time.time + m_samouraiSlashDuration;
	}

	public void PlayRunSound() { m_sounds.PlayRunSound(); }
	public void StopRunSound() { m_sounds.StopRunSound(); }
	public bool IsPlayingRunSound() { return m_sounds.IsPlayingRunSound(); }
	public void PlayDoubleJumpSound() { m_sounds.PlayDoubleJumpSound(); }
	#endregion

	#region Getters
	public float SpeedCoef { get { return m_speedCoef; } }

	public bool IsOnTheGround { get { return m_physics.IsOnTheGround; } }

	public RECharacterRenderers CharacterRenderers { get { return m_renderers; } }

	public Vector3 GetLocalPosition()
	{
		return transform.localPosition;
	}
	#endregion
}
