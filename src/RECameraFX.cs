/*
 * Pooled camera particle effect: Init parents it, sets its local position and world rotation, then
 * plays it with its children; ResetObject detaches it and stops it with its children.
 */
using UnityEngine;

public class RECameraFX : MonoBehaviour
{
	public ParticleSystem m_particleSystem;
	
	// utile pour le pooling
	public int m_cameraFxID;

	void OnDestroy()
	{
		m_particleSystem = null;
	}
	
	public void Init(Vector3 localPosition, Vector3 worldRotation, Transform parentTransform)
	{
		transform.parent = parentTransform;
		transform.localPosition = localPosition;
		transform.eulerAngles = worldRotation;
		
		m_particleSystem.Play(true);
	}
	
	public void ResetObject()
	{
		if (transform.parent != null)
		{
			transform.parent = null;
		}

		m_particleSystem.Stop(true);
	}
}
