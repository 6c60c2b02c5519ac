using UnityEngine;

/// <summary>
/// Game camera that moves along m_cameraDir at the run speed and follows its main target; with no
/// target it coasts and slows down. The movement itself is done by the derived camera.
/// </summary>
public class REGameCamera : Singleton<REGameCamera>
{
	#region Members

	[SerializeField]
	protected Camera m_currentCamera;

	[System.NonSerialized]
	protected bool m_wasInit = false;

	protected Transform m_mainTarget;

	/// <summary>
	/// Direction of travel; the distance to the target is measured along it.
	/// </summary>
	[SerializeField]
	protected Vector3 m_cameraDir = Vector3.right;

	/// <summary>
	/// Offset kept to the target after InitCamera: x is the distance ahead along m_cameraDir, y the
	/// height above it.
	/// </summary>
	[SerializeField]
	protected Vector3 m_offsetToTarget;
	protected Vector3 m_currentOffsetToTarget;

	/// <summary>
	/// When false the camera keeps to m_targetHeight instead of following the target's height.
	/// </summary>
	protected bool m_followTargetVertical;
	protected float m_targetHeight;

	#region Speed

	protected float m_currentSpeed;

	/// <summary>
	/// Speed the camera coasts at once it has no target.
	/// </summary>
	protected float m_lastSpeed;
	protected float m_additionalSpeed;

	[Header("Speed")]
	[SerializeField]
	protected float m_lateCameraSpeedCoef = 1f;
	[SerializeField]
	protected float m_maxNegativeAdditionalSpeedCoef = 0.5f;
	[SerializeField]
	protected float m_maxabsoluteNegativeAdditionalSpeed = -5f;
	[SerializeField]
	protected float m_positiveVerticalSpeed = 2f;
	[SerializeField]
	protected float m_negativeVerticalSpeed = 2f;

	#endregion

	#endregion

	#region API

	/// <summary>
	/// Starts a run at the given speed and offset, keeping the current height until
	/// FollowTargetVertically is called. The speed is set here directly: the virtual ChangeSpeed may
	/// rely on state its derived InitCamera sets afterwards.
	/// </summary>
	public void InitCamera(float speed)
	{
		if (s_instance == null)
			s_instance = this;

		m_currentSpeed = speed;
		m_lastSpeed = speed;
		m_additionalSpeed = 0f;
		m_currentOffsetToTarget = m_offsetToTarget;
		m_followTargetVertical = false;
		m_targetHeight = transform.localPosition.y;
	}

	public virtual void ChangeSpeed(float newSpeed)
	{
		m_currentSpeed = newSpeed;
		m_lastSpeed = newSpeed;
	}

	/// <summary>
	/// Places the camera at its offset from the target at once.
	/// </summary>
	public virtual void FocusTarget()
	{
		if (m_mainTarget != null)
			transform.localPosition = m_mainTarget.localPosition + m_currentOffsetToTarget;
	}

	/// <summary>
	/// From now on the camera follows the target's height; it snaps to it at once when it has a
	/// target.
	/// </summary>
	public void FollowTargetVertically()
	{
		m_followTargetVertical = true;

		if (m_mainTarget != null)
		{
			Vector3 position = transform.localPosition;
			position.y = m_mainTarget.localPosition.y + m_currentOffsetToTarget.y;
			transform.localPosition = position;
		}
	}

	public void SetMainTarget(Transform target)
	{
		m_mainTarget = target;
	}

	/// <summary>
	/// Drops the target, so the camera coasts on at its last speed and slows down.
	/// </summary>
	public void OnGameEnd()
	{
		m_lastSpeed = m_currentSpeed;
		m_mainTarget = null;
	}

	public Camera CurrentCamera
	{
		get
		{
			return m_currentCamera;
		}
	}

	protected void OnDestroyCommon()
	{
		m_mainTarget = null;
		m_currentCamera = null;
	}

	#endregion
}
