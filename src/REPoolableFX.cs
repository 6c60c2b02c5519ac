/*
 * Pooled particle effect: Init sets its local rotation and position, then plays it with its
 * children. ResetObject stops and clears the particles, so a reused instance starts empty.
 */
using UnityEngine;

public class REPoolableFX : MonoBehaviour, IPoolableObject
{
	public int m_fxID;
	
	[SerializeField]
	private ParticleSystem m_particleSystem;
	
	void OnDestroy()
	{
		m_particleSystem = null;
	}
	
	public void ResetObject()
	{
		m_particleSystem.Stop(true);
		m_particleSystem.Clear(true);
	}
	
	public void Init(Vector3 position, Vector3 eulerAngles)
	{
		transform.localEulerAngles = eulerAngles;
		transform.localPosition = position;
		m_particleSystem.Play(true);
	}
}
