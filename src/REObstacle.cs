/*
 * Controls a pooled obstacle. Init places and orients it on the ground, shows its start renderers,
 * enables its colliders, clears its animator bools, starts the idle sound and sets the detector
 * trigger ahead by character speed. Child components pass collisions to OnChildColliderEnter and
 * OnChildColliderExit, which kill, slow or disable according to m_obstacleType, while trigger
 * entry runs the animation and delayed FX. ResetObject undoes Init and hands held FX back to
 * REPoolsManager. Each ParticleSystemInfo holds its pooled system until released, so an FX is
 * fetched at most once per hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityCustom;
using Random = UnityEngine.Random;

/// <summary>
/// Obstacle controller.
/// </summary>
public class REObstacle : Trigger2DListener, IPoolableObject
{
	// ENUMS AND STRUCTS ------------------------------------------
	public enum ObstacleType
	{
		DEADLY_TRAP_ONCE,
		DEADLY_TRAP,
		/// <summary>
		/// No case in OnChildColliderEnter handles this type, so contact only reaches the trigger
		/// sound step.
		/// </summary>
		NON_DEADLY_TRAP,
		SLOWING_TRAP_CONTINUOUS
	};

	[Serializable]
	public struct RendererInfo
	{
		public Renderer renderer;
		public MeshFilter meshFilter;
		public bool displayAtStart;
		public bool displayWhenTriggered;

		/// <summary>
		/// Uses the MeshFilter when one is assigned; otherwise the renderer is cast to
		/// SkinnedMeshRenderer and its shared mesh is replaced.
		/// </summary>
		public void ChangeMesh(Mesh newMesh)
		{
			if (meshFilter != null)
			{
				meshFilter.sharedMesh = newMesh;
			}
			else
			{
				(renderer as SkinnedMeshRenderer).sharedMesh = newMesh;
			}
		}

		public void SetLocalPositionRotation(Vector3 localPosition, Vector3 localRotation)
		{
			Transform trans = renderer.transform;
			trans.localEulerAngles = localRotation;
			trans.localPosition = localPosition;
		}
	}

	// FIELDS -----------------------------------------------------
	// Obstacle type
	[Header("Type")]
	public int m_obstacleID;	// Unique ID for this obstacle on this level

	/// <summary>
	/// Picks the branch taken in OnChildColliderEnter and OnChildColliderExit.
	/// </summary>
	public ObstacleType m_obstacleType = ObstacleType.DEADLY_TRAP_ONCE;	// Type of obstacle, set the behaviour

	/// <summary>
	/// Gate for the collision callbacks: Init sets it true, while ResetObject, DestroyObstacle,
	/// DestroyBeforeKilling and a DEADLY_TRAP_ONCE hit set it false.
	/// </summary>
	protected bool m_isEnabled;

	/// <summary>
	/// World spawn point kept at runtime only; REObstaclesManager compares its x to the camera to
	/// decide when to release the obstacle.
	/// </summary>
	[NonSerialized]
	public Vector3 m_spawnPosition;

	// FXs
	[Header("FX")]
	[SerializeField]
	protected ParticleSystemInfo m_triggerFxInfo;

	[SerializeField]
	protected ParticleSystemInfo m_additionalFxInfo;

	[SerializeField]
	private TrailRenderer m_trailRenderer;

	// Renderers
	[Header("Renderers")]
	public RendererInfo[] m_renderersInfo;

	// Deadly trap type	
	[SerializeField]
	[Header("Detection trigger")]
	protected Collider2D m_collider2D;					// Detection trigger

	[SerializeField]
	protected Collider2D[] m_additionalColliders;

	/// <summary>
	/// When true a hit swaps renderers through DestroyObstacle; when false it disables colliders
	/// and plays FX.
	/// </summary>
	public bool m_destroyObstacle = true;				// Destroy or use animations when triggered
	public bool m_canRotateObstacle = true;

	[Header("Death")]
	public int m_deathType = 2;

	[SerializeField]
	private float m_trailRendererTime = 0.2f;

	// Animation
	[SerializeField]
	[Header("Animation")]
	protected Animator m_animator;

	[SerializeField]
	protected string m_animBoolOnCollision;
	/// <summary>
	/// Cached in Init from m_animBoolOnCollision; zero means not yet computed, and SetBool is
	/// skipped while it stays zero.
	/// </summary>
	protected int m_animBoolOnCollisionHash;

	public bool m_changeRenderersWhenTriggered = true;	// Animated or not

	/// <summary>
	/// Renderer aligned to the ground normal when the obstacle itself may not rotate; -1 turns this
	/// off.
	/// </summary>
	public int m_shadowRendererIdx = -1;
	protected int m_animBoolDestroyedHash;
	[SerializeField]
	protected string m_animBoolDestroyed = "Destroyed";

	[SerializeField]
	protected Animator m_backAnimator;

	// Sounds
	[SerializeField]
	private bool m_playTriggerSoundOnTriggerEnter;

	[Header("Sound")]
	[SerializeField]
	private int m_triggeredSoundID = -1;			// SFX emited when triggered

	/// <summary>
	/// Limits the trigger sound to once per Init.
	/// </summary>
	private bool m_wasTriggeredSoundPlayed;

	[SerializeField]
	private int m_idleSound = -1;					// Ambiant noise played permanently

	[SerializeField]
	private AudioSource m_idleAudioSource;			// AudioSource playing the ambiant noise

	// Non deadly trap type
	[SerializeField]
	protected float m_triggerPositionAdvance = 1.3f;	// The distance forward when the obstacle is triggered

	/// <summary>
	/// Its local x is reset by Init from the current character speed.
	/// </summary>
	[SerializeField]
	[Header("Detection Trigger")]
	protected Collider2D m_charactersDetectorTrigger;	// Triggers to detect when the character is close enough for the obstacle to detect it

	[SerializeField]
	private bool m_playTriggeredFxOnTriggerEnter;

	/// <summary>
	/// Seconds between the additional FX and the trigger FX in PlayTriggerFxDelayed.
	/// </summary>
	[SerializeField]
	private float m_fallFxDelay = 1.5f;

	// METHODS ----------------------------------------------------
	/// <summary>
	/// Inits the specified spawnPosition, groundNormal, isInverted and parentTransform.
	/// </summary>
	/// <param name="spawnPosition">Spawn position.</param>
	/// <param name="groundNormal">Ground normal.</param>
	/// <param name="isInverted">If set to <c>true</c> is inverted.</param>
	/// <param name="parentTransform">Parent transform.</param>
	public virtual void Init(Vector3 spawnPosition, Vector3 groundNormal, bool isInverted = false, Transform parentTransform = null)
	{
		// Enabled first so callbacks fire as soon as colliders turn on below.
		m_isEnabled = true;

		// Set trap global position
		transform.parent = parentTransform;
		if (parentTransform != null)
		{
			// Only the parent's local y is added; for example spawn (10,0,0) under a parent at
			// local y 2 lands at (10,2,0). The world position set next is unchanged by the
			// parenting done above.
			spawnPosition += parentTransform.localPosition.y * Vector3.up;
		}
		m_spawnPosition = spawnPosition;
		this.transform.position = spawnPosition;

		if (m_canRotateObstacle)
		{
			// Points local up along the ground normal so the obstacle sits on slopes.
			this.transform.up = groundNormal;

			if (isInverted)
			{
				// For inverted spawns the ground-aligned x and z angles are kept and the local y
				// angle is zeroed.
				Vector3 localEulerAngles = transform.localEulerAngles;
				localEulerAngles.y = 0f;
				transform.localEulerAngles = localEulerAngles;
			}
		}
		else
		{
			this.transform.up = Vector3.up;
		}

		// Enable renderers accordingly
		for (int i = m_renderersInfo.Length - 1; i > -1; --i)
		{
			m_renderersInfo[i].renderer.enabled = m_renderersInfo[i].displayAtStart;
		}

		if (m_collider2D != null)
		{
			m_collider2D.enabled = true;
		}

		if (m_additionalColliders != null)
		{
			for (int i = m_additionalColliders.Length - 1; i > -1; --i)
			{
				m_additionalColliders[i].enabled = true;
			}
		}

		// Animation
		if (m_animator != null)
		{
			m_animator.enabled = true;
			// Hashed only once per object; later Inits reuse the cached value.
			if (m_animBoolOnCollisionHash == 0)
			{
				m_animBoolOnCollisionHash = Animator.StringToHash(m_animBoolOnCollision);
			}
			if (m_animBoolOnCollisionHash != 0)
			{
				// Puts the collision bool back to false, undoing the true set by ResetObject or a
				// hit.
				m_animator.SetBool(m_animBoolOnCollisionHash, false);
			}

			if (!string.IsNullOrEmpty(m_animBoolDestroyed))
			{
				if (m_animBoolDestroyedHash == 0)
				{
					m_animBoolDestroyedHash = Animator.StringToHash(m_animBoolDestroyed);
				}
				if (m_animBoolDestroyedHash != 0)
				{
					m_animator.SetBool(m_animBoolDestroyedHash, false);
				}
			}
		}

		if (m_backAnimator != null)
		{
			m_backAnimator.enabled = true;
		}


		// Sounds
		m_wasTriggeredSoundPlayed = false;

		if (m_idleSound > -1)
		{
			PlayIdleSound();
		}

		if (m_triggeredSoundID > -1)
		{
			// Passes false so only the trigger clip is loaded; the idle clip was already fetched
			// by PlayIdleSound just above.
			PreloadSounds(false);
		}

		// Trigger
		if (m_charactersDetectorTrigger != null)
		{
			m_charactersDetectorTrigger.enabled = true;

			// Places the detector ahead along local negative x; for example speed 10 and advance
			// 1.3 give a local x of -13.
			float charsSpeed = (REIInGameManager.Instance as ARInGameManager).CurrentCharactersSpeed;
			m_charactersDetectorTrigger.transform.localPosition = Vector3.left * charsSpeed * m_triggerPositionAdvance;
		}

		// Trail renderer
		if (m_trailRenderer != null)
		{
			// Restores the trail time that ResetObject set to 0.
			m_trailRenderer.time = m_trailRendererTime;
		}

		// Shadow
		if (!m_canRotateObstacle && m_shadowRendererIdx > -1)
		{
			// A non-rotating obstacle stays world-up, but its shadow still follows the ground.
			m_renderersInfo[m_shadowRendererIdx].renderer.transform.up = groundNormal;
		}
	}

	#region Destroy
	private void OnDestroy()
	{
		OnDestroyCommon();
	}

	/// <summary>
	/// Drops references and stops coroutines; the trigger FX reference is only nulled here, not
	/// handed back to the pool.
	/// </summary>
	protected void OnDestroyCommon()
	{
		m_triggerFxInfo.m_particleSystem = null;
		if (m_renderersInfo != null)
		{
			Array.Clear(m_renderersInfo, 0, m_renderersInfo.Length);
			m_renderersInfo = null;
		}
		m_animator = null;
		m_backAnimator = null;
		m_collider2D = null;
		if (m_additionalColliders != null)
		{
			Array.Clear(m_additionalColliders, 0, m_additionalColliders.Length);
			m_additionalColliders = null;
		}
		m_charactersDetectorTrigger = null;
		m_idleAudioSource = null;
		m_trailRenderer = null;
		this.StopAllCoroutines();
	}
	#endregion

	#region Pooling
	/// <summary>
	/// Resets the obstacle. Releases its FXs, stops the idle sound
	/// and disables renderers, colliders and animators.
	/// </summary>
	public virtual void ResetObject()
	{
		// Disabled first so no collision callback acts on a half-reset obstacle.
		m_isEnabled = false;

		if (m_triggerFxInfo.m_particleSystem != null)
		{
			// Returns the held trigger FX and clears the field so TryPlayTriggerFX can fetch a new
			// one after the next Init.
			REPoolsManager.Instance.ReleaseFX(m_triggerFxInfo.particleSystemId, m_triggerFxInfo.m_particleSystem);
			m_triggerFxInfo.m_particleSystem = null;
		}

		ReleaseAdditionalFx();

		// Reset renderers
		for (int i = m_renderersInfo.Length - 1; i > -1; --i)
		{
			m_renderersInfo[i].renderer.enabled = false;
		}

		// Reset trigger
		if (m_collider2D != null)
		{
			m_collider2D.enabled = false;
		}

		if (m_additionalColliders != null)
		{
			for (int i = m_additionalColliders.Length - 1; i > -1; --i)
			{
				m_additionalColliders[i].enabled = false;
			}
		}

		// Reset animations
		if (m_animator != null)
		{
			if (m_animBoolOnCollisionHash != 0)
			{
				// Left true while the animator is disabled; Init sets it back to false.
				m_animator.SetBool(m_animBoolOnCollisionHash, true);
			}
			m_animator.enabled = false;
		}

		if (m_backAnimator != null)
		{
			m_backAnimator.enabled = false;
		}

		if (m_charactersDetectorTrigger != null)
		{
			m_charactersDetectorTrigger.enabled = false;
		}

		// Reset sound
		if (m_idleAudioSource != null)
		{
			m_idleAudioSource.Stop();
			m_idleAudioSource.enabled = false;
		}

		// Trail renderer
		if (m_trailRenderer != null)
		{
			// Zero time clears the trail; Init restores m_trailRendererTime.
			m_trailRenderer.time = 0;
		}
	}
	#endregion

	#region Phases
	public void OnChildColliderEnter(Collider2D coll)
	{
		if (m_isEnabled == false)
		{
			return;
		}

		switch (m_obstacleType)
		{
			case ObstacleType.DEADLY_TRAP_ONCE:
				// Check for valid character
				REIPlayableCharacter character = GetCharacterFromCollider(coll.attachedRigidbody);
				if (character != null)
				{
					// Kill attached character
					REIInGameManager.Instance.TryKillCharacter(this, character, m_deathType);

					if (m_animator != null && m_animBoolOnCollisionHash != 0)
					{
						m_animator.SetBool(m_animBoolOnCollisionHash, true);
					}

					if (m_destroyObstacle)
					{
						DestroyObstacle();
					}
					else
					{
						// This branch keeps the renderers as they are, switches off the main and
						// additional colliders so the hit can't repeat, then plays the trigger FX.
						m_isEnabled = false;
						if (m_collider2D != null)
						{
							m_collider2D.enabled = false;
						}

						if (m_additionalColliders != null)
						{
							for (int i = m_additionalColliders.Length - 1; i > -1; --i)
							{
								m_additionalColliders[i].enabled = false;
							}
						}

						TryPlayTriggerFX();
					}
				}
				break;

			case ObstacleType.DEADLY_TRAP:
				// Check for valid character
				REIPlayableCharacter touchingCharacter = GetCharacterFromCollider(coll.attachedRigidbody);
				// The obstacle stays enabled, so each new contact tries to kill again.
				if (touchingCharacter != null)
				{
					// Kill attached character
					REIInGameManager.Instance.TryKillCharacter(this, touchingCharacter, m_deathType);
				}
				break;

			case ObstacleType.SLOWING_TRAP_CONTINUOUS:
				// Check for valid character
				REIPlayableCharacter slowedCharacter = GetCharacterFromCollider(coll.attachedRigidbody);
				if (slowedCharacter != null)
				{
					// Paired with ContinuousSlowDownPlayerEnd in OnChildColliderExit when the
					// character leaves.
					REIInGameManager.Instance.ContinuousSlowDownPlayerBegin();
				}
				break;
		}

		// Sfx
		if (m_triggeredSoundID > -1)
		{
			// Runs after the switch for every type and for any collider, even after a
			// DEADLY_TRAP_ONCE hit disabled the obstacle; PlayTriggerSound still plays it only
			// once.
			PlayTriggerSound();
		}
	}

	public void OnChildColliderExit(Collider2D coll)
	{
		if (m_isEnabled == false)
		{
			return;
		}

		switch (m_obstacleType)
		{
			case ObstacleType.SLOWING_TRAP_CONTINUOUS:
				REIPlayableCharacter character = GetCharacterFromCollider(coll.attachedRigidbody);
				if (character != null)
				{
					REIInGameManager.Instance.ContinuousSlowDownPlayerEnd();
				}
				break;
		}
	}

	/// <summary>
	/// Shows the displayWhenTriggered renderers when m_changeRenderersWhenTriggered is set; only
	/// the main collider is disabled here, not the additional ones.
	/// </summary>
	private void DestroyObstacle()
	{
		m_isEnabled = false;

		if (m_changeRenderersWhenTriggered)
		{
			for (int i = m_renderersInfo.Length - 1; i > -1; --i)
			{
				m_renderersInfo[i].renderer.enabled = m_renderersInfo[i].displayWhenTriggered;
			}
		}

		if (m_collider2D != null)
		{
			m_collider2D.enabled = false;
		}
		
		TryPlayTriggerFX();
	}

	/// <summary>
	/// Sets the Destroyed bool and either hides all renderers with the additional FX, or plays the
	/// trigger FX when the obstacle is destroyed on hit.
	/// </summary>
	public void DestroyBeforeKilling()
	{
		m_isEnabled = false;
		m_animator.SetBool(m_animBoolDestroyedHash, true);

		if (!m_destroyObstacle)
		{
			TryPlayAdditionalFX();

			for (int i = m_renderersInfo.Length - 1; i > -1; --i)
			{
				m_renderersInfo[i].renderer.enabled = false;
			}
		}
		else
		{
			TryPlayTriggerFX();
		}
	}

	#region FX
	public void TryPlayTriggerFX()
	{
		// A held system means the FX is already out, and an id of -1 means none is configured;
		// either case does nothing.
		if (m_triggerFxInfo.m_particleSystem == null && m_triggerFxInfo.particleSystemId > -1)
		{
			m_triggerFxInfo.m_particleSystem = REPoolsManager.Instance.GetFX(m_triggerFxInfo.particleSystemId);
			if (m_triggerFxInfo.m_particleSystem != null)
			{
				Transform fxTransform = m_triggerFxInfo.m_particleSystem.transform;
				fxTransform.localEulerAngles = m_triggerFxInfo.rotation;
				// The configured offset is turned into a world point through this transform before
				// it is assigned.
				fxTransform.localPosition = this.transform.TransformPoint(m_triggerFxInfo.position);
				m_triggerFxInfo.m_particleSystem.Play(true);
			}
		}
	}

	/// <summary>
	/// Plays the additional FX, waits m_fallFxDelay seconds of Time.time (1.5 by default), then
	/// plays the trigger FX and returns the additional one.
	/// </summary>
	private IEnumerator PlayTriggerFxDelayed()
	{
		float startTime = Time.time;

		TryPlayAdditionalFX();

		while ((Time.time - startTime) < m_fallFxDelay)
		{
			yield return null;
		}

		TryPlayTriggerFX();
		ReleaseAdditionalFx();

		yield break;
	}

	public void TryPlayAdditionalFX()
	{
		// Same guard as TryPlayTriggerFX, so repeated calls don't take a second system from the
		// pool.
		if (m_additionalFxInfo.m_particleSystem == null && m_additionalFxInfo.particleSystemId > -1)
		{
			m_additionalFxInfo.m_particleSystem = REPoolsManager.Instance.GetFX(m_additionalFxInfo.particleSystemId);
			if (m_additionalFxInfo.m_particleSystem != null)
			{
				Transform fxTransform = m_additionalFxInfo.m_particleSystem.transform;
				fxTransform.localEulerAngles = m_additionalFxInfo.rotation;
				fxTransform.localPosition = this.transform.TransformPoint(m_additionalFxInfo.position);
				m_additionalFxInfo.m_particleSystem.Play(true);
			}
		}
	}

	private void ReleaseAdditionalFx()
	{
		if (m_additionalFxInfo.m_particleSystem != null)
		{
			// Clearing the field lets TryPlayAdditionalFX fetch again later.
			REPoolsManager.Instance.ReleaseFX(m_additionalFxInfo.particleSystemId, m_additionalFxInfo.m_particleSystem);
			m_additionalFxInfo.m_particleSystem = null;
		}
	}
	#endregion FX

	/// <summary>
	/// Checks if the collider's rigidbody is a character. Returns null if not.
	/// </summary>
	/// <returns>The character from collider.</returns>
	/// <param name="rigidbody">The collider's rigidbody.</param>
	private REIPlayableCharacter GetCharacterFromCollider(Rigidbody2D rigidbody)
	{
		// Null when the rigidbody's object has no REIPlayableCharacter component.
		return rigidbody.GetComponent<REIPlayableCharacter>();
	}
	#endregion

	#region Triggers
	// Triggers and animations for non deadly traps
	public override void OnChildTriggerEnter2D(Collider2D caller, Collider2D other)
	{
		if (m_charactersDetectorTrigger != null && m_animator != null)
		{
			// Uses the hash cached in Init; each entry also starts a new delayed FX coroutine.
			m_animator.SetBool(m_animBoolOnCollisionHash, true);
			StartCoroutine(PlayTriggerFxDelayed());
		}

		if (m_playTriggeredFxOnTriggerEnter)
		{
			TryPlayTriggerFX();
		}

		if (m_playTriggerSoundOnTriggerEnter)
		{
			PlayTriggerSound();
		}
	}

	public override void OnChildTriggerExit2D(Collider2D caller, Collider2D other)
	{
		// Not used
	}
	#endregion

	#region Sound
	public void PlayTriggerSound()
	{
		// Skipped when no trigger sound is set or it already played since Init.
		if (m_triggeredSoundID > -1 && m_wasTriggeredSoundPlayed == false)
		{
			REAmbiantSoundsManager.Instance.PlayObstacleSound(m_triggeredSoundID);
			m_wasTriggeredSoundPlayed = true;
		}
	}

	public void PreloadSounds(bool preloadIdleSound = true)
	{
		if (m_triggeredSoundID > -1)
		{
			// Turns the obstacle sound index into a clip id through the sound manager and starts
			// an async load.
			int soundID = REAmbiantSoundsManager.Instance.GetObstacleSoundID(m_triggeredSoundID);
			Singleton<REResourcesManager>.Instance.m_audioClipsResources.LoadResourceAsync<AudioClip>(soundID);
		}

		if (m_idleSound > -1 && preloadIdleSound)
		{
			Singleton<REResourcesManager>.Instance.m_audioClipsResources.LoadResourceAsync<AudioClip>(m_idleSound);
		}
	}

	public void PlayIdleSound()
	{
		m_idleAudioSource.enabled = true;
		// Fetches the clip by id from the resource manager; PreloadSounds can load it earlier.
		m_idleAudioSource.clip = Singleton<REResourcesManager>.Instance.m_audioClipsResources.GetResource<AudioClip>(m_idleSound);
		m_idleAudioSource.Play();
	}
	#endregion

	public void SetAnimatorSpeed(float newSpeed)
	{
		if (m_animator != null)
		{
			m_animator.speed = newSpeed;
		}

		if (m_backAnimator != null)
		{
			m_backAnimator.speed = newSpeed;
		}
	}

	public void SetMaterials(int rendererIdx, Material[] materials)
	{
		// Replaces the shared materials array on the chosen renderer; rendererIdx must be within
		// m_renderersInfo.
		m_renderersInfo[rendererIdx].renderer.sharedMaterials = materials;
	}
}
