/*
 * Keeps the particle effects attached to the camera in step with the current landscape. Init
 * registers the singleton, creates the fixed array on first use, and hands off to ChangeLandscape.
 * ChangeLandscape notifies static subscribers, returns the current effects to REPoolsManager, then
 * spawns one effect per ID listed in the landscape. Each effect comes from the pool first and is
 * instantiated from REResourcesManager only when the pool yields none.
 */
using UnityEngine;

public class RECameraFXManager : Singleton<RECameraFXManager>
{
	#region EVENTS

	public delegate void OnLandscapeChangedDelegate(RELandscapeInfo newLandscape);
	/// <summary>
	/// Static, so it is shared by every instance of the manager.
	/// </summary>
	public static event OnLandscapeChangedDelegate OnLandscapeChangedCamera;
	
	#endregion
	
	private FixedSizeArray<RECameraFX> m_cameraFXs;

	void OnDestroy()
	{
		if (m_cameraFXs != null)
		{
			m_cameraFXs.Clear();
			m_cameraFXs = null;
		}
		
		m_cameraTransform = null;
	}
	
	[SerializeField]
	private Transform m_cameraTransform;

	public int m_maxFX = 1;
	public Vector3 m_defaultLocalPosition = Vector3.zero;
	
	public void Init(RELandscapeInfo landscapeInfo)
	{
		if (Singleton<RECameraFXManager>.s_instance == null)
		{
			Singleton<RECameraFXManager>.s_instance = this;
		}
		
		if (m_cameraFXs == null)
		{
			m_cameraFXs = new FixedSizeArray<RECameraFX>(m_maxFX);
		}
		else
		{
			ClearCameraFX();
		}
		
		ChangeLandscape(landscapeInfo);
	}
	
	public void ChangeLandscape(RELandscapeInfo newLandscape)
	{
		// à chaque changement de landscape, on notifie les abonnés
		if (OnLandscapeChangedCamera != null)
		{
			OnLandscapeChangedCamera(newLandscape);
		}
		
		// The old effects are released only after subscribers have been notified.
		ClearCameraFX();
		
		int numCameraFX = newLandscape.m_cameraFxIDs.Length;
		if (numCameraFX != 0)
		{
			for (int i = 0; i < numCameraFX; ++i)
			{
				RECameraFX cameraFX = LoadCameraFX(newLandscape.m_cameraFxIDs[i]);
				Vector3 localPosition = newLandscape.GetCameraFxLocalPosition(i, m_defaultLocalPosition);
				Vector3 localRotation = newLandscape.GetCameraFxLocalRotation(i, Vector3.zero);
				cameraFX.Init(localPosition, localRotation, m_cameraTransform);
				m_cameraFXs.Add(cameraFX);
			}
		}
	}
	
	// private methods
	
	private RECameraFX LoadCameraFX(int cameraFxID)
	{
		RECameraFX cameraFX = Singleton<REPoolsManager>.Instance.GetCameraFX(cameraFxID);
		if (cameraFX == null)
		{
			GameObject rawGameobject = Singleton<REResourcesManager>.Instance.m_cameraFXInfos.GetInstance(cameraFxID);
			cameraFX = rawGameobject.GetComponent<RECameraFX>();
		}
		
		return cameraFX;
	}
	
	private void ClearCameraFX()
	{
		REPoolsManager poolsManager = Singleton<REPoolsManager>.Instance;
		
		// Needs m_cameraFXs to exist, so ChangeLandscape must not run before Init.
		int num = m_cameraFXs.Count;
		for (int i = 0; i < num; ++i)
		{
			poolsManager.ReleaseCameraFX(m_cameraFXs.Get(i));
		}
		m_cameraFXs.Clear();
	}
}
