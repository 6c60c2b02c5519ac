using UnityEngine;
using System;
using System.Collections;
using UnityCustom.ResourcesManagement.Factories;

public class ARGroupTriggerableObject : MonoBehaviour, IPoolableObject {

	#region Types

	/* -- INSPECTOR EXPOSED -- */
	[Serializable]
	public struct RendererInfo {
		
		public Renderer renderer;

		public MeshFilter meshFilter;

		public bool displayAtStart;

		public bool displayWhenTriggered;

		public void ChangeMesh(Mesh newMesh) {

			// Without a MeshFilter the renderer must be a SkinnedMeshRenderer, otherwise the cast
			// throws.
			if(meshFilter != null)
				meshFilter.sharedMesh = newMesh;
			else
				((SkinnedMeshRenderer)renderer).sharedMesh = newMesh;
		}

		public void SetLocalPositionRotation(Vector3 localPosition, Vector3 localRotation) {
			
			Transform containerTransform = renderer.transform;
			
			// Rotation is set before position; both are local to the renderer's parent.
			containerTransform.localEulerAngles = localRotation;
			containerTransform.localPosition = localPosition;
		}
	}

	public struct ParticleSystemInfo {
		
		/* -- READ/WRITE PERMISSIONS -- */
		// Particle system of the fx
		public ParticleSystem particleSystem;
		
		// FX id of the particle system
		public int fxID;
		
		/* -- CONSTRUCTOR -- */
		public ParticleSystemInfo(ParticleSystem particleSystem, int fxID) {
			
			// Create ParticleSystemInfo
			this.particleSystem = particleSystem;
			this.fxID = fxID;
		}
	}

	// Category of a group object
	public enum GroupObjectCategory {
		SMALL_PLANT = 0,
		BIG_PLANT = 1,
		SMALL_ANIMAL = 2,
		MEDIUM_ANIMAL = 3,
		LARGE_ANIMAL = 4,
	}

	#endregion

	#region PublicAttributes

	/* -- INSPECTOR EXPOSED -- */
	[Header("Triggering")]
	public int m_requiredCharacters = 3;
	// Pool stuff
	public int m_poolID;

	// ID of the config currently loaded in this object
	public int m_currentConfigID;	
	
	// Category of the plant object
	public GroupObjectCategory m_category;

	// Spawn position
	[NonSerialized]
	public Vector3 m_spawnPosition;

	#endregion

	#region PrivateAttributes

	// Characters on the object
	private FixedSizeArray<Component> m_charactersOnObject;
	
	// True if it waits for the allocated character number on it
	private bool m_isEnabled = false;
	
	// FX triggered when the object does
	[SerializeField]
	private ParticleSystem m_triggerFX;
	
	// Current config of the trigger FX
	public ObjectConfig m_triggerFxConfig;
	
	// Number of times the object did the "check character" impulse (if impulse distance != 0)
	private int m_impulsesDone;
	
	// Default delay before being deactivated (while the trigger FX plays)
	[SerializeField]
	private float m_defaultRenderersDeactivationDelay = 0.1f;
	
	// The distance of the transform impulse when a character arrives
	[SerializeField]
	private float m_impulseDistance = 1.0f;
	
	// Amount of time the object waits with the characters on it until it actually does its "trigger animation"
	// The character have to be stay on it patiently 
	[SerializeField]
	private float m_waitingTime = 2.0f;
	
	// Coroutine for the "WaitingTime" process before triggering
	private IEnumerator m_triggerCoroutine;
	
	// Countdown delay = WaitingTime if all characters are here
	private float m_triggerElapsedDelay = 0.0f;
	
	// The minimum time to wait without any character in the object before cancelling the trigger
	[SerializeField]
	private float m_minTimeToCancelTrigger = 0.1f;

	// Additional speed for each remaining character needed to trigger the object
	[SerializeField]
	private float m_supplementaryCharactersBonus = 0.1f; 		//10% faster per missing character

	// Additional speed for each remaining character needed to trigger the object
	private float m_currentSpeedBonus = 0.0f;


	/* -- UI -- */
	// UI positions (equal to fill bar position if defined)
	[SerializeField]
	[Header("UI")]
	private Vector3[] m_uiPositions;
	
	// Euler angles to let UI facing camera, depending of the object position
	[SerializeField]
	private Vector3[] m_uiEulerAngles;
	
	// Holder for UI (if needed)
	private ARGroupObjectsCanvas[] m_canvas;


	/* -- RENDERING -- */
	[SerializeField]
	[Header("Rendering")]
	// Objects which compose the object
	private RendererInfo[] m_renderersInfo;
	
	// Transforms to scale
	[SerializeField]
	private Transform[] m_objectsToScale;

	// List of FX while the object is in idle state
	private FixedSizeArray<ParticleSystemInfo> m_idleFXs;

	// Max count of objects composing the object in its A state
	[SerializeField]
	private int m_maxIdleFxCnt = 3;



	/* -- PHYSICS -- */
	[SerializeField]
	[Header("Physics")]
	// Physical collider component
	private Collider2D m_collider2D;
	
	// Collider that detects characters next
	private Collider2D m_triggerDetector;

	public bool m_playAnimations = true;


	/* -- ANIMATION -- */
	[SerializeField]
	[Header("Animation")]
	// Animator of the group object, used during triggering animation
	private Animator m_animator;
	
	// Name of the animation trigger called when the group object is reset
	[SerializeField]
	private string m_resetAnimTriggerName = "Reset";
	
	// Name of the animation parameter called when the group object is triggered (bool parameter that changes state)
	[SerializeField]
	private string m_triggerObjectAnimName = "IsTriggered";
	
	// Name of the animation state to which we pass before changing of parameter value to play the reversed animation
	[SerializeField]
	private string m_triggerReverseAnimStateName = "death reverse";
	
	// ID of the reset animation trigger
	private int m_resetAnimTriggerHash = 0;
	
	// Animation ID hash of the trigger object animation
	private int m_triggerObjectAnimHash = 0;
	
	// Animation ID hash of the animation state into which we play reverse anims when triggering has been cancelled
	private int m_triggerReverseAnimStateHash = 0;
	
	// Default animator speed
	private float m_defaultAnimatorSpeed = 0.0f;



	/* -- SOUND -- */
	[SerializeField]
	[Header("Sound")]
	// The audio source to modify the object which is composed of many sounds
	private AudioSource m_idleAudioSource;
	
	// ID of the object idle sound (-1 if none)
	[SerializeField]
	private int m_idleSoundID = -1;
	
	// ID of the object triggering sound (-1 if none)
	[SerializeField]
	private int m_triggeredSoundID = -1;

	#endregion
		
	#region OtherAttributes

	private int m_lastSkinID = -1;

	private int m_lastSkinVariant = -1;
		

	/* -- RIGIDBODY -- */
	// Rigidbody
	private Rigidbody2D m_rigidbody;

	#endregion

	#region PublicProperties

	/* -- PUBLIC READ-ONLY -- */
	// All objects composing the group object
	public RendererInfo[] RenderersInfo {
		get {return m_renderersInfo;}
	}

	// The objects that get scaled scamble among characters
	public Transform[] ObjectsToScale {
		get {return m_objectsToScale;}
	}

	#endregion

	#region UnityCallbacks
	
	private void OnEnable() {
		
		// Listen to pause
		REAmbiantSoundsManager.OnPause += this.OnGamePaused;
	}
	
	private void OnDisable() {
		
		// Stop listening to pause
		REAmbiantSoundsManager.OnPause -= this.OnGamePaused;
	}
	
	private void OnDestroy() {
		
		// Clear characters
		ResetCharacters();
		
		// Clear renderers info
		if(m_renderersInfo != null) {
			
			Array.Clear(m_renderersInfo, 0, m_renderersInfo.Length);
			m_renderersInfo = null;
		}
		
		// Clear objects list
		if(m_objectsToScale != null) {
			
			Array.Clear(m_objectsToScale, 0, m_objectsToScale.Length);
			m_objectsToScale = null;
		}
		
		m_triggerFxConfig = null;
		
		// Clear FX list
		if(m_idleFXs != null) {
			
			m_idleFXs.Clear();
			m_idleFXs = null;
		}
		
		// Clear canvas
		if(m_canvas != null) {
			
			Array.Clear(m_canvas, 0, m_canvas.Length);
			m_canvas = null;
		}
		
		m_triggerFX		= null;
		m_collider2D	= null;
		m_triggerDetector = null;
		
		m_animator		= null;
		
		m_idleAudioSource	= null;
		
		if(m_triggerCoroutine != null) {
			
			StopCoroutine(m_triggerCoroutine);
			m_triggerCoroutine = null;
		}

		m_rigidbody		= null;

		m_uiPositions	= null;
		m_uiEulerAngles	= null;
	}

	#endregion

	
	#region PublicMethods

	// Inits the object
	public void Init(Vector3 spawnPosition, Vector3 groundNormal, bool isInverted, Transform parentTransform, Vector3 cameraNormal) {
		
		// Instantiate list if not done yet (because it's a struct, more likely there is no line in the inspector
		if(m_idleFXs == null)
			m_idleFXs = new FixedSizeArray<ParticleSystemInfo>(m_maxIdleFxCnt);
		
		// Position the object
		this.transform.localPosition = spawnPosition;
		
		// Save spawn position
		this.m_spawnPosition = spawnPosition;
		
		// Set rotation
		this.transform.up = groundNormal;
		
		// Enable logic
		m_isEnabled = true;
		
		
		/* -- TRIGGER -- */
		// Retrieve trigger detector
		if(m_triggerDetector == null)
			m_triggerDetector = GetComponent<Collider2D>();
		
		// Enable trigger collider
		m_triggerDetector.enabled = true;
		
		
		/* -- UI -- */
		// Retrieve and init every canvas (front and back)
		if(m_canvas == null)
			m_canvas = new ARGroupObjectsCanvas[2];
		
		// Retrieve pool center
		ARPoolsManager poolsManager = Singleton<REPoolsManager>.Instance as ARPoolsManager;
		
		// Index 0 is the front canvas, shown on the game camera, and index 1 the back one, on the
		// background camera with the opposite normal; m_uiPositions and m_uiEulerAngles need at
		// least two entries.
		for(int i = 0; i < 2; i++) {

			// Retrieve the canvas
			m_canvas[i] = poolsManager.GetGroupObjectCanvas(i);
			
			// Init it
			m_canvas[i].Init(0, m_requiredCharacters, this.transform, m_uiPositions[i], m_uiEulerAngles[i]);
		}
	
		// Set cameras targeting canvas
		m_canvas[0].SetCamera(Singleton<REGameCamera>.Instance.CurrentCamera, 			cameraNormal, 	isInverted);
		m_canvas[1].SetCamera(Singleton<REGameBackgroundCamera>.Instance.CurrentCamera, -cameraNormal,	isInverted);
		
		
		
		/* -- RENDERING -- */
		// Set renderers active state defined in inspector
		for(int i = m_renderersInfo.Length - 1; i > -1; i--) {
			
			// Display object at start regarding info
			if(m_renderersInfo[i].displayAtStart) {
				
				// Activate renderer
				m_renderersInfo[i].renderer.enabled = true;
			
			// Do not display object at start
			} else {
				
				// Deactivate renderer
				m_renderersInfo[i].renderer.enabled = false;
			}
		}
		
		// Play default FXs
		if(m_idleFXs.Count > 0) {
			
			for(int i = m_idleFXs.Count - 1; i > -1; i--)
				m_idleFXs[i].particleSystem.Play(true);
		}
		
		
		// Reset trigger FX
		if(m_triggerFX != null) {
			
			// Stop and clear trigger fX
			m_triggerFX.Stop(true);
			m_triggerFX.Clear(true);
		}
			
		
		
		/* -- PYSICS -- */
		// Enable collider after moving it
		m_collider2D.enabled = true;
		
		
		/* -- ANIMATION -- */
		// If the object has an animator, Reset it
		if(m_animator !=  null && m_playAnimations) {
			
			// Enable
			m_animator.enabled = true;
			
			// Retrieve hash
			if(m_resetAnimTriggerHash == 0) {
				
				m_resetAnimTriggerHash 	= Animator.StringToHash(m_resetAnimTriggerName);
				
				m_triggerObjectAnimHash = Animator.StringToHash(m_triggerObjectAnimName);
				
				m_triggerReverseAnimStateHash = Animator.StringToHash(m_triggerReverseAnimStateName);
				
				m_defaultAnimatorSpeed = m_animator.speed;
			}
			
			m_animator.SetBool(m_triggerObjectAnimHash, false);
			m_animator.SetTrigger(m_resetAnimTriggerHash);
		}
		
		// Reset animator speed to normal
		if(m_animator != null)
			m_animator.speed = 1.0f;
		
		
		/* -- SOUND -- */
		// Play default sound
		if(m_idleAudioSource != null && m_idleSoundID > -1) {
			
			// The clip is loaded once per idle sound ID; UpdateSoundIDs drops it when the ID
			// changes.
			if(m_idleAudioSource.clip == null)
				m_idleAudioSource.clip = Singleton<REResourcesManager>.Instance.GetAudioClip(m_idleSoundID);
			
			m_idleAudioSource.enabled = true;
			m_idleAudioSource.Play();
		}
		
		
		// Reset impulse
		m_impulsesDone = 0;
	}
	
	// Triggers when the required number of characters achieved and after a certain delay
	public void TriggerObject() {
		
		// Disable Collider for animation
		this.m_collider2D.enabled = false;
		
		// Cache
		if(this.m_charactersOnObject == null) {
			
			ARGroupTriggerableObjectsManager manager = Singleton<ARGroupTriggerableObjectsManager>.Instance;
			
			if(manager != null)
				this.m_charactersOnObject = manager.GetPlayableCharacterList();
		}
		
		// Eat characters
		for(int i = 0, list_length = this.m_charactersOnObject.Count; i < list_length; i++)
			this.m_charactersOnObject[i].GetComponent<ARPlayableCharacter>().OnEat(null, true);
		
		// Reset character variables and clear list
		ResetCharacters();
		
		
		
		/* -- RENDERING -- */
		// If the renderers desactivation not delayed, desactivate immediately
		if(m_defaultRenderersDeactivationDelay == 0.0f) {
			
			for(int i = this.m_renderersInfo.Length - 1; i > -1; i--) {
				
				// Object should be displayed when triggered
				if(this.m_renderersInfo[i].displayWhenTriggered) {
					
					// Activate renderer
					this.m_renderersInfo[i].renderer.enabled = true;
					
					// Object should be hidden when triggered (Dissapear animation)
				} else {
					
					// Deactivate renderer
					this.m_renderersInfo[i].renderer.enabled = false;
				}
			}
			
			// Stop default FXs
			if(m_idleFXs.Count > 0) {
				
				for(int i = m_idleFXs.Count - 1; i > -1; i--) {
					
					m_idleFXs[i].particleSystem.Stop(true);
					m_idleFXs[i].particleSystem.Clear(true);
				}
			}
			
			// If not, delayed while waiting for FX
		} else {
			
			// Start deactivating disableable renderers after a delay
			StartCoroutine(this.DeactivateInitialRenderers(this.m_defaultRenderersDeactivationDelay));
		}
		
		// Play trigger fx
		LoadTriggerFx(m_triggerFxConfig);
		if(m_triggerFX != null)
			m_triggerFX.Play(true);
		
		
		
		/* -- EVENT -- */
		// Disable trigger
		this.m_triggerDetector.enabled = false;
		
		// Call event
		((ARInGameManager)Singleton<REIInGameManager>.Instance).OnGroupObjectCollected(m_currentConfigID, m_category);
		
		
		
		/* -- SOUND -- */
		// Stop default sound
		if(m_idleAudioSource != null) {

			m_idleAudioSource.Stop();
			m_idleAudioSource.enabled = false;
		}
		
		// Play trigger sound
		if(m_triggeredSoundID > -1)
			((ARAmbiantSoundsManager)REAmbiantSoundsManager.Instance).PlayGroupObjectSound(m_triggeredSoundID);
		
		
		
		/* -- PHYSICS -- */
		// Reset velocity
		this.m_rigidbody.velocity = Vector2.zero;
	}
	
	// Waits for a delay before triggering function
	private IEnumerator TriggerObjectDelayed(float delay) {
		
		// Reset counter
		m_triggerElapsedDelay = 0.0f;
		
		// Do impulse
		m_rigidbody.velocity = Vector2.right * m_impulseDistance * 10.0f;
		
		// Apply manager anim speed
		float speedCoef = Singleton<ARGroupTriggerableObjectsManager>.Instance.GetAnimationSpeedCoef();
		if(m_animator != null)
			m_animator.speed = speedCoef;
		
		// Trigger animation
		if(m_animator != null && m_playAnimations)
			m_animator.SetBool(m_triggerObjectAnimHash, true);
		
		// Save current bonus
		float lastSpeedBonus = m_currentSpeedBonus;
		float unsufficientCharactersElpasedTime = 0.0f;

		// While waiting delay has not passed
		while(m_triggerElapsedDelay < delay / speedCoef * m_currentSpeedBonus) {

			/* CHECK CHARACTERS NUMBER ON THE OBJECT */
			// If, because of a character that goes, quits, dies or whatever, there is no character left, return to idle state
			if(m_charactersOnObject.Count < m_requiredCharacters) {
				
				unsufficientCharactersElpasedTime += Time.deltaTime;

				// All characters left more than x seconds, cancel all the process
				if(unsufficientCharactersElpasedTime >= m_minTimeToCancelTrigger) {

					TryCancelTrigger();

					// Stop coroutine
					yield break;
				}


			} else {

				if(unsufficientCharactersElpasedTime != 0.0f)
					unsufficientCharactersElpasedTime = 0.0f;
			}


			/* UPDATE OBJECT ANIM SPEED WITH UPDATED SPEED BONUS */
			if(m_animator != null && lastSpeedBonus != m_currentSpeedBonus) {
				
				// Animator speed is the manager coefficient divided by the bonus, so it changes
				// together with the loop limit above; a bonus of 0 would make this a division by
				// zero.
				m_animator.speed = speedCoef / m_currentSpeedBonus;
				
				lastSpeedBonus = m_currentSpeedBonus;
			}
			
			// Wait for next frame
			m_triggerElapsedDelay += Time.deltaTime;
			yield return null;
		}
		
		// Delay has passed, TRIGGER !
		TriggerObject();
	}
	
	// Deactivates all renderers which need to be desactivated in init
	// Applicated when FX are in place with its clean dispersion
	private IEnumerator DeactivateInitialRenderers(float delay) {
		
		// Wait for delay
		yield return new WaitForSeconds(delay);
		
		// Deactivate renderers
		for(int i	= this.m_renderersInfo.Length - 1; i > -1; i--) {
			
			// Object should be displayed when triggered
			if(this.m_renderersInfo[i].displayWhenTriggered) {
				
				// Activate renderer
				this.m_renderersInfo[i].renderer.enabled = true;
				
				// Object should be hidden when triggered (Dissapear animation)
			} else {
				
				// Deactivate renderer
				this.m_renderersInfo[i].renderer.enabled = false;
			}
		}
		
		
		// Stop default fX
		if(m_idleFXs.Count > 0) {
			
			for(int i = m_idleFXs.Count - 1; i > -1; i--) {
				
				m_idleFXs[i].particleSystem.Stop(true);
				m_idleFXs[i].particleSystem.Clear(true);
			}
		}
		
		// Release ui (back to pool)
		if(m_canvas != null)
			ReleaseCanvas();
		
		// Reset timer to allow triggering (User could have activated several characters impulses -> buffer of waiting triggering)
		m_triggerElapsedDelay = -1.0f;
	}
	
	// Resets the object and turn it into idle state
	public void ResetObject() {

		// Stop everything going on (and that could pounce on it)
		StopAllCoroutines();
		
		// Disable logic
		m_isEnabled = false;
		
		// Clear characters
		ResetCharacters();
		
		// Disable Collider
		m_collider2D.enabled = false;
		
		// Release ui (back to pool)
		if(m_canvas != null)
			ReleaseCanvas();
		
		// Deactivate renderers
		for(int i	= this.m_renderersInfo.Length - 1; i > -1; i--)
			this.m_renderersInfo[i].renderer.enabled = false;
		
		// Release trigger fx
		if(m_triggerFX != null) {
			
			// Released under the trigger config id; the effect must come from that same id in the
			// pool.
			Singleton<REPoolsManager>.Instance.ReleaseFX(this.m_triggerFxConfig.id, m_triggerFX);
			m_triggerFX = null;
		}
		
		// Release default FXs
		if(m_idleFXs != null && m_idleFXs.Count > 0) {

			REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;
			for(int i = m_idleFXs.Count - 1; i > -1; i--)
				poolsManager.ReleaseFX(m_idleFXs[i].fxID, m_idleFXs[i].particleSystem);

			// Idle FX go back to the pool before the list is cleared, since the list holds the
			// only reference to them here.
			m_idleFXs.Clear();
		}


		// Retrieve trigger detector
		if(m_triggerDetector == null)
			m_triggerDetector = GetComponent<Collider2D>();
		
		// Disable trigger collider
		m_triggerDetector.enabled = false;
		
		// Disable animator
		if(this.m_animator != null)
			this.m_animator.enabled = false;
		
		// Stop default sound
		if(m_idleAudioSource != null) {

			m_idleAudioSource.Stop();
			m_idleAudioSource.enabled = false;
		}
		
		// Reset velocity
		if(m_rigidbody == null)
			m_rigidbody = GetComponent<Rigidbody2D>();

		m_rigidbody.velocity = Vector2.zero;
		
		// Reset coroutine link
		m_triggerCoroutine = null;
		
		// Reset counter
		m_triggerElapsedDelay = -1.0f;

		// Reset bonus
		m_currentSpeedBonus = 1.0f;
	}

	// Release canvas
	private void ReleaseCanvas() {

		// Retrieve pool center
		ARPoolsManager poolsManager = Singleton<REPoolsManager>.Instance as ARPoolsManager;
		
		// Release front and back canvas
		for(int i = 0; i < 2; i++) {
			
			if(m_canvas[i] != null) {

				poolsManager.ReleaseGroupObjectCanvas(m_canvas[i], i);
				m_canvas[i] = null;
			}
		}
	}

	// Delete allocated characters and clear attributes
	private void ResetCharacters() {
		
		// Clear characters
		if(m_charactersOnObject != null) {
			
			ARGroupTriggerableObjectsManager manager = Singleton<ARGroupTriggerableObjectsManager>.Instance;
			
			if(manager != null) {
				
				// Release list
				manager.ReleasePlayableCharacterList(m_charactersOnObject);
				m_charactersOnObject = null;
			}
				
			else {

				m_charactersOnObject.Clear();
				m_charactersOnObject = null;
			}
		}
	}
	
	// Collision Detected with a character
	void OnTriggerEnter2D(Collider2D coll) {
		
		// Not active
		if(!m_isEnabled)
			return;
		
		// Cache
		if(this.m_charactersOnObject == null) {
			
			ARGroupTriggerableObjectsManager manager = Singleton<ARGroupTriggerableObjectsManager>.Instance;
			
			if(manager != null)
				this.m_charactersOnObject = manager.GetPlayableCharacterList();
		}
		
		// Retrieve rigidbody in case of several bodies collide... ex : trigger
		if(m_charactersOnObject.Find(coll.attachedRigidbody) < 0) {

			// If no character are on the object, and if the number of character needed is caught immediatly = 1
			ARInGameManager inGameManager = (ARInGameManager)(Singleton<REIInGameManager>.Instance);
			// When the game asks for immediate destruction, the first arriving character triggers
			// the object at once and is neither added to the list nor eaten here.
			if(m_charactersOnObject.Count == 0 && inGameManager.IsGroupOjectImmediatlyDestroyed()) {

				TriggerObject();
				return;
			}


			// Retrieve animal component
			ARPlayableCharacter character = coll.attachedRigidbody.GetComponent<ARPlayableCharacter>();
			
			// No animal component (code : description, but should not happen)
			if(character == null)
				return;
			
			// Add to playable characters
			m_charactersOnObject.Add(coll.attachedRigidbody);

			// Eat the character
			character.OnEat(null, true);


			// Update bonus
			m_currentSpeedBonus = Mathf.Min(1.0f, 1.0f + (m_requiredCharacters - m_charactersOnObject.Count) * m_supplementaryCharactersBonus);

			
			// Play that cute little sound
			ARAmbiantSoundsManager soundManager = (ARAmbiantSoundsManager)REAmbiantSoundsManager.Instance;
			soundManager.PlayPercussionSound();
			
			// Apply "pressure" on the group object
			if(m_impulsesDone < m_charactersOnObject.Count) {
				
				// Count impulse
				m_impulsesDone++;
				
				// Get rigidbody if not
				if(m_rigidbody == null)
					m_rigidbody = GetComponent<Rigidbody2D>();
				
				// GO !!!
				this.transform.localPosition += Vector3.right * m_impulseDistance;
			}
			
			// Minimum of characters reached, wait for the end of countdown for triggering
			if(m_charactersOnObject.Count == m_requiredCharacters) {

				// Update ui given full bars
				this.m_canvas[0].OnNumberChanged(m_charactersOnObject.Count, true);
				
				// No waiting to trigger
				if(m_waitingTime == 0.0f) {
					
					// Stop accepting triggering characters (above for FX)
					this.m_isEnabled = false;
					
					// Trigger now
					TriggerObject();
					
					// Wait time before triggering (if not already)
				} else if(m_triggerCoroutine == null) {
					
					// Wait for a certain time to let the vegetable rise its self
					m_triggerCoroutine = TriggerObjectDelayed(m_waitingTime);
					StartCoroutine(m_triggerCoroutine);
				}
				
				// Not enough characters yet, update count down display
			} else {

				// Update ui given filled bars
				this.m_canvas[0].OnNumberChanged(m_charactersOnObject.Count, false);
			}
		}
	}
	
	// Character exits the object, still alive
	void OnTriggerExit2D(Collider2D coll) {

		// Reset characters and get new list
		if(m_charactersOnObject == null) {
			
			ARGroupTriggerableObjectsManager manager = Singleton<ARGroupTriggerableObjectsManager>.Instance;
			
			if(manager != null)
				m_charactersOnObject = manager.GetPlayableCharacterList();
		}
		
		// Not active
		if(!m_isEnabled)
			return;
		
		// Retrieve rigidbody in case of several bodies collide... ex : trigger
		int index = m_charactersOnObject.Find(coll.attachedRigidbody);
		
		if(index > -1) {
			
			// Swap with last
			m_charactersOnObject.SwapWithLast(index);
			
			// Remove last
			m_charactersOnObject.RemoveLast();
			
			// Update canvas given the number of bars not to show
			m_canvas[0].OnNumberChanged(m_charactersOnObject.Count, false);
		}
	}
	
	// When characters exits the object (in a case of a waiting delay)
	private void TryCancelTrigger() {
		
		// Count - 1 < required holds whenever Count <= required, so only the coroutine check
		// filters here; the caller already knows the count is short.
		if(m_triggerCoroutine != null && m_charactersOnObject.Count - 1 < m_requiredCharacters) {
			
			// TriggerObject will NOT be called
			StopCoroutine(m_triggerCoroutine);

			// Reset velocity
			m_rigidbody.velocity = Vector2.zero;
			
			// Remove from list
			m_triggerCoroutine = null;
			
			// Re-enable logic
			m_isEnabled = true;
			
			// Return to idle
			if(m_animator != null && m_playAnimations) {
				
				// Signal that the object must UNTRIGGER itself
				m_animator.SetBool(m_triggerObjectAnimHash, false);
				
				// Jump current anim state to reverse process
				AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
				// The reverse state starts at the normalized time of the current state, so the
				// object rewinds from where the trigger animation stopped instead of jumping back
				// to its start.
				m_animator.Play(m_triggerReverseAnimStateHash, 0, stateInfo.normalizedTime);
				
				// Reset speed to normal in replacing animations
				m_animator.speed = m_defaultAnimatorSpeed;
			}
		}
	}
	
	// Pause the sound if no other soundmanager has paused this sound
	private void OnGamePaused(bool isPaused) {
		
		// Pause / Play the idle sound
		if(m_idleAudioSource != null && m_idleAudioSource.enabled) {
			
			// Resuming uses Play, which only applies while the source stays enabled; a disabled
			// source is left untouched.
			if(isPaused)
				m_idleAudioSource.Pause();
			else
				m_idleAudioSource.Play();
		}
	}

	/* --- -- CONFIG CHANGES -- --- */
	// Changes the skin properties
	public void TryChangeSkin(int newSkinID, int variant) {
		
		// Not same skin id or variant
		if(m_lastSkinID != newSkinID || m_lastSkinVariant != variant) {
			
			m_lastSkinID 		= newSkinID;
			m_lastSkinVariant 	= variant;
			
			// Create new skin
			ChangeSkin(newSkinID, variant);
		}
	}
	
	// Change the skin = rebuild object
	private void ChangeSkin(int configID, int variant) {
		
		ARResourcesManager manager = Singleton<REResourcesManager>.Instance as ARResourcesManager;
		((ARGroupObjectFactoryCenter)manager.m_groupObjectsFactoryCenter).ChangeConfig(0, this, configID, variant);
	}
	
	// Changes UI pos rot
	public void SetUiPositionRotation(int uiIdx, Vector3 position, Vector3 rotation) {
		
		this.m_uiPositions[uiIdx] 		= position;
		this.m_uiEulerAngles[uiIdx] 	= rotation;
	}
	
	// Changes the dimensions of the collider and moves it
	public void ChangeColliderDimensions(Vector2 size, Vector2 offset) {

		// Assumes the physical collider is a BoxCollider2D; any other type makes this cast throw.
		BoxCollider2D boxCollider = (BoxCollider2D)m_collider2D;
		
		boxCollider.size = size;
		boxCollider.offset = offset;
	}
	
	// Changes the dimensions of the collider and moves it
	public void ChangeTriggerDimensions(Vector2 size, Vector2 offset) {

		// Retrieve trigger detector
		if(m_triggerDetector == null)
			m_triggerDetector = GetComponent<Collider2D>();

		// The trigger detector is the first Collider2D on this object and must be a BoxCollider2D
		// for this cast.
		BoxCollider2D boxCollider = (BoxCollider2D)m_triggerDetector;
		
		boxCollider.size = size;
		boxCollider.offset = offset;
	}
	
	// Updates sounds parameters (ids and low pass settings automatically load)
	public void UpdateSoundIDs(int idleSoundID, int triggeredSoundID) {
		
		// A new idle sound drops the clip loaded for the old one
		if(m_idleAudioSource != null && m_idleSoundID != idleSoundID)
			m_idleAudioSource.clip = null;
		
		m_idleSoundID 		= idleSoundID;
		m_triggeredSoundID 	= triggeredSoundID;
	}
	
	// Changes FX (clear and create new ones)
	public void LoadIdleFxs(ObjectConfig[] idleFxConfigs) {
		
		// Init if not done before
		if(m_idleFXs == null)
			m_idleFXs = new FixedSizeArray<ParticleSystemInfo>(m_maxIdleFxCnt);

		// Just clear link, FX cleared when config is changed
		else
			m_idleFXs.Clear();
		
		// Get all effects
		for(int i = idleFxConfigs.Length - 1; i > -1; i--) {
			
			// Retrieve from pool
			ParticleSystem fx = Singleton<REPoolsManager>.Instance.GetFX(idleFxConfigs[i].id);
			
			if(fx != null) {
				
				// Re-Parent it
				Transform fxTransform = fx.transform;
				fxTransform.parent = this.transform;

				// Reset position and rotation
 				fxTransform.localEulerAngles = idleFxConfigs[i].localEulerAngles;
				fxTransform.localPosition = idleFxConfigs[i].localPosition;
				
				
				// Add to FX list
				m_idleFXs.Add( new ParticleSystemInfo(fx, idleFxConfigs[i].id) );
			}
		}
	}
	
	// Changes FX
	public void LoadTriggerFx(ObjectConfig triggerFxConfig) {
		
		// Retrieve from pool
		m_triggerFX = Singleton<REPoolsManager>.Instance.GetFX(triggerFxConfig.id);
		
		if(m_triggerFX != null) {
			
			// Re-Parent it
			Transform fxTransform = m_triggerFX.transform;
			fxTransform.parent = this.transform;
				
			// Reset position and rotation
			fxTransform.localEulerAngles = triggerFxConfig.localEulerAngles;
			fxTransform.localPosition = triggerFxConfig.localPosition;
		}
	}

	#endregion
}
