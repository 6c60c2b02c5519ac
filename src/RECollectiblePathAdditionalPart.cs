/*
 * Runs one pooled decoration piece of a collectible path. Init shows the piece, parents and places
 * it, and arms its trigger. OnTriggerEntered plays its legacy animation, spawns a pooled FX and
 * plays a path sound. ResetObject undoes this so the pool can reuse the object. m_triggerFx is
 * shared between OnTriggerEntered and ResetObject, so at most one FX is held per activation until
 * it is released.
 */
using UnityEngine;

public class RECollectiblePathAdditionalPart : MonoBehaviour, IPoolableObject
{
	public int m_partID;

	[SerializeField]
	[Header("Rendering")]
	Animation m_animation;
	[SerializeField]
	string m_triggerAnimationName;

	public Renderer[] m_renderers;
	public MeshFilter[] m_meshFilters;

	public int	m_fxID;
	bool m_changeFxColor = false;
	Color m_newFxColor;
	[SerializeField]
	Vector3 m_fxLocalRotation;
	[SerializeField]
	Vector3 m_fxLocalPosition;
	[System.NonSerialized]
	public ParticleSystem	m_triggerFx;

	Vector3 m_groundNormal;

	[SerializeField]
	int m_shadowRendererIdx = -1;

	//Collectible Interaction
	[SerializeField]
	RECollectibleAdditionalPartTrigger m_trigger;

	void OnDestroy() {
		m_animation = null;
		if (m_renderers != null) {
			System.Array.Clear(m_renderers, 0, m_renderers.Length);
			m_renderers = null;
		}
		if (m_meshFilters != null) {
			System.Array.Clear(m_meshFilters, 0, m_meshFilters.Length);
			m_meshFilters = null;
		}
		m_triggerFx = null;
		m_trigger = null;
	}

	// Use this for init
	public void Init(Vector3 localPosition, Transform parent) {
		gameObject.SetActive(true);

		if (m_animation != null) {
			m_animation.enabled = true;
			AnimationUtils.ResetLegacyAnimation(m_animation, m_triggerAnimationName);
		}

		if (m_trigger != null) {
			m_trigger.Init(this);
		}

		// m_renderers must be assigned, because Init, ResetObject and SetMaterial index it without
		// a null check.
		for (int i = 0; i < m_renderers.Length; ++i) {
			m_renderers[i].enabled = true;
		}

		transform.parent = parent;
		transform.localRotation = Quaternion.identity;
		transform.localPosition = localPosition;

		//Load Resources
		int pathPartSoundID = REAmbiantSoundsManager.Instance.GetCollectiblePathPartSoundID(0);
		Singleton<REResourcesManager>.Instance.m_audioClipsResources.LoadResourceAsync<AudioClip>(pathPartSoundID);
	}

	public void OnTriggerEntered() {
		if (m_animation != null) {
			m_animation[m_triggerAnimationName].normalizedSpeed = 1f;
			m_animation.Play();
		}

		//Play Trigger FX at part position
		if (m_triggerFx == null) {
			m_triggerFx = Singleton<REPoolsManager>.Instance.GetFX(m_fxID);
			if (m_triggerFx != null) {
				Transform fxTransform = m_triggerFx.transform;
				fxTransform.localEulerAngles = m_fxLocalRotation;
				// The offset is turned from this part's local space into a world point, and that
				// point is assigned to the FX's localPosition.
				fxTransform.localPosition = transform.TransformPoint(m_fxLocalPosition);
				// The tint applies only if ChangePathPartFxColor turned it on before the FX was
				// fetched.
				if (m_changeFxColor) {
					m_triggerFx.startColor = m_newFxColor; 
				}
				m_triggerFx.Play (true);
			}
		}

		REAmbiantSoundsManager.Instance.PlayPathPartSound(0);

	}

	// IPoolableObject implementation
	public void ResetObject() {
		for (int i = 0; i < m_renderers.Length; ++i) {
			m_renderers[i].enabled = false;
		}

		// The FX goes back to the pool under the same m_fxID it was fetched with. Clearing the
		// field lets the next activation fetch a new one.
		if (m_triggerFx != null) {
			Singleton<REPoolsManager>.Instance.ReleaseFX(m_fxID, m_triggerFx);
			m_triggerFx = null;
		}

		if (m_animation != null) {
			m_animation.enabled = false;
		}

		if (m_trigger != null) {
			m_trigger.Disable();
		}

		//Make sure to get this off the parent ASAP
		if (transform.parent != null) {
			transform.parent = null;  
		}

		gameObject.SetActive(false);
	}

	public void SetMaterial(Material newMaterial) {
		for (int i = 0; i < m_renderers.Length; ++i) {
			// For example, with 4 renderers and index 2, renderers 0, 1 and 3 get the material.
			if (i != m_shadowRendererIdx) {
				m_renderers[i].sharedMaterial = newMaterial;
			}
		}
	}
	/// <summary>
	/// These values are only read when OnTriggerEntered spawns an FX, so an FX already playing
	/// keeps its color.
	/// </summary>
	public void ChangePathPartFxColor(bool changeColor, Color fxColor) {
		m_changeFxColor = changeColor;
		m_newFxColor = fxColor;
	}
}
