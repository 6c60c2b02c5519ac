/*
 * Loading overlay with a rotating image. It can be kept across scene loads, can destroy itself
 * after hiding, and can call back once a start-animation duration has passed. DisplayLoadingPanel
 * enables the rotator, restarts the callback wait when a callback is given, then displays the
 * panel. OnHide either schedules destruction after a delay or disables the rotator.
 */
using UnityEngine;
using System.Collections;

public class RELoadingPanel : REPanel
{
	public delegate void OnStartAnimEndedDelegate();

	[SerializeField][Header("Loading")]
	private RotatingImageUI m_defaultRotatingImage = null;

	[SerializeField] private bool m_destroyOnSceneLoad = true;
	[SerializeField] private bool m_destroyOnHide = false;
	/// <summary>
	/// Seconds between hiding and destruction when m_destroyOnHide is set.
	/// </summary>
	[SerializeField] private float m_destructionDelay = 2f;

	[SerializeField] private float m_startAnimDuration = 0.5f;

	private OnStartAnimEndedDelegate m_onStartAnimEnded = null;
	private Coroutine m_waitForStartAnimEndRoutine = null;

	private void Awake()
	{
		// From Awake on, an instance that is not destroyed on scene load is kept across scene
		// changes.
		if(!m_destroyOnSceneLoad)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	private void OnDestroy()
	{
		OnDestroyCommon();

		m_defaultRotatingImage = null;
		m_onStartAnimEnded = null;
	}

	/// <summary>
	/// Displays the loading panel
	/// </summary>
	public void DisplayLoadingPanel(int displayType = 0, OnStartAnimEndedDelegate onStartAnimEnded = null)
	{
		m_defaultRotatingImage.Enable();

		if(onStartAnimEnded != null)
		{
			// Only the last callback given is kept; it runs once, m_startAnimDuration seconds of
			// scaled time after the last call.
			m_onStartAnimEnded = onStartAnimEnded;
			if(m_waitForStartAnimEndRoutine != null)
			{
				StopCoroutine(m_waitForStartAnimEndRoutine);
			}
			m_waitForStartAnimEndRoutine = StartCoroutine(WaitForStartAnimEnd());
		}

		// The panel is displayed right away, without waiting for the start animation.
		Display(displayType);
	}

	private IEnumerator WaitForStartAnimEnd()
	{
		yield return new WaitForSeconds(m_startAnimDuration);

		m_onStartAnimEnded();
	}

	protected override void OnHide(int hideType, bool hideAtStart = false)
	{
		base.OnHide(hideType, hideAtStart);

		if(m_destroyOnHide)
		{
			// With destruction on hide, the rotator is not disabled; the whole object is destroyed
			// after m_destructionDelay seconds (2 by default).
			Destroy(gameObject, m_destructionDelay);
		}
		else
		{
			m_defaultRotatingImage.Disable();
		}
	}
}
