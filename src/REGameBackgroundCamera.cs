using UnityEngine;

/// <summary>
/// Camera drawing the background layers. It keeps its viewing directions flattened on the ground
/// plane, which billboarded decorations face.
/// </summary>
public class REGameBackgroundCamera : Singleton<REGameBackgroundCamera>
{
	[SerializeField]
	private Camera m_currentCamera;

	[System.NonSerialized]
	public Vector3 m_flatForwardDirection;
	[System.NonSerialized]
	public Vector3 m_flatRightVector;

	void OnDestroy()
	{
		m_currentCamera = null;
	}

	public Camera CurrentCamera
	{
		get
		{
			return m_currentCamera;
		}
	}

	/// <summary>
	/// Takes the directions from the camera's own rotation.
	/// </summary>
	public void OnCameraAngleChanged()
	{
		OnCameraAngleChanged(transform.forward, transform.right);
	}

	/// <summary>
	/// The vertical parts are dropped, so billboards only turn about the vertical axis.
	/// </summary>
	public void OnCameraAngleChanged(Vector3 forward, Vector3 right)
	{
		forward.y = 0f;
		right.y = 0f;
		m_flatForwardDirection = forward.normalized;
		m_flatRightVector = right.normalized;
	}
}
