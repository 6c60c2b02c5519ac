/*
 * Runs a timed countdown when displayed: it waits a pre-countdown delay, fires an animator
 * trigger, waits the countdown time, then reports the end to the in-game UI manager if the panel
 * is still displayed. Init hashes the trigger and state names once. OnDisplay enables the animator
 * and OnHide disables it, which decides whether a display restarts the sequence. Both waits use
 * unscaled time, so they keep running while the time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class RECountDownPanel : REPanel
{
	[SerializeField] private string m_animatorTrigger = "OnDisplay";
	private int m_animatorTriggerHash = -1;

	[SerializeField] private string m_startingState = "Waiting";
	private int m_startingStateHash = -1;

	/// <summary>
	/// Seconds of unscaled time from the trigger to the end report.
	/// </summary>
	[SerializeField] private float m_countDownTime = 3.5f;
	[SerializeField] private float m_preCountDownTime = 1f;

	private void OnDestroy()
	{
		OnDestroyCommon();

		StopAllCoroutines();
	}

	public override void Init()
	{
		// -1 marks a name not yet hashed, so only the first Init computes the hash.
		if(m_animatorTriggerHash < 0)
		{
			m_animatorTriggerHash = Animator.StringToHash(m_animatorTrigger);
		}

		if(m_startingStateHash < 0)
		{
			m_startingStateHash = Animator.StringToHash(m_startingState);
		}

		base.Init();
	}

	protected override void OnDisplay(int displayType)
	{
		base.OnDisplay(displayType);

		// Ensure animator is enabled
		if(!m_animator.enabled)
		{
			// OnHide disables the animator, so only the first display after a hide restarts the
			// state and the coroutine, and a repeated OnDisplay does not start a second countdown.
			m_animator.enabled = true;
			m_animator.Play(m_startingStateHash);
			// Advancing the animator right after Play applies the starting state before the first
			// rendered frame.
			m_animator.Update(0.1f);

			// Then start coroutine
			StartCoroutine(WaitForCountDownEnd());
		}
	}

	protected override void OnHide(int hideType, bool hideAtStart = false)
	{
		base.OnHide(hideType, hideAtStart);

		m_animator.enabled = false;
	}

	public void StopCountDown()
	{
		// Stopping the coroutine first keeps a manual stop from being followed by the end report.
		StopAllCoroutines();

		Hide();
	}

	private IEnumerator WaitForCountDownEnd()
	{
		// Wait for pre countdown is over
		float elpasedTime = 0f;
		while (elpasedTime < m_preCountDownTime)
		{
			yield return null;
			// Time is added after each yielded frame; with the default 1 s delay at about 60 fps,
			// the trigger fires after roughly 60 frames.
			elpasedTime += Time.unscaledDeltaTime;
		}

		// Launch animation after pre countdown
		m_animator.SetTrigger(m_animatorTriggerHash);

		// Wait for the animation end
		elpasedTime = 0f;
		while (elpasedTime < m_countDownTime)
		{
			yield return null;
			elpasedTime += Time.unscaledDeltaTime;
		}

		// Waits for the panel end (in case the timer bugged)
		if(m_isDisplayed)
		{
			Singleton<REIInGameUIManager>.Instance.OnCountDownScreenEnd();
		}
	}
}
