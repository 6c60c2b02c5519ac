using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Game-over screen; it reports its end to the in-game UI manager after a fixed duration.
/// </summary>
public class REGameOverPanel : REPanel
{
	[SerializeField] private bool m_useOpacityAnimation = false;
	[SerializeField] private Image m_panelImage = null;
	[SerializeField] private AnimationCurve m_panelOpacityCurve = null;

	[SerializeField] private bool m_useAnimator = true;
	[SerializeField] private float m_screenDisplayDuration = 1.6f;

	protected override void OnDisplay(int displayType)
	{
		base.OnDisplay(displayType);

		// The animator takes priority; the opacity animation runs only when the animator is off or
		// missing.
		if(m_useAnimator && m_animator != null)
		{
			m_animator.SetTrigger(m_displayAnimationTriggerHash);
		}
		else if(m_useOpacityAnimation)
		{
			StartCoroutine(AnimatePanelImage());
			return;
		}

		// The opacity animation reports the end itself; the other modes end after the display
		// duration.
		StartCoroutine(EnsureResultPanelDisplaying());
	}

	/// <summary>
	/// Used with opacity animation
	/// </summary>
	/// <returns>The panel image.</returns>
	private IEnumerator AnimatePanelImage()
	{
		Color currentColor = m_panelImage.color;
		float animTime = 0f;

		// The animation length is the time of the curve's last key; the curve must have at least
		// one key.
		float maxTime = m_panelOpacityCurve[m_panelOpacityCurve.length - 1].time;

		while (animTime < maxTime)
		{
			currentColor.a = m_panelOpacityCurve.Evaluate(animTime);
			m_panelImage.color = currentColor;

			yield return null;
			animTime += Time.unscaledDeltaTime;
		}

		// End of results panel
		Singleton<REIInGameUIManager>.Instance.OnGameOverScreenEnd();
	}

	/// <summary>
	/// Ends the game over screen once its display duration is over
	/// </summary>
	private IEnumerator EnsureResultPanelDisplaying()
	{
		float startTime = Time.unscaledTime;

		while (Time.unscaledTime - startTime < m_screenDisplayDuration)
		{
			yield return null;
		}

		// End of results panel (check if not destroyed)
		if(m_isDisplayed)
		{
			Singleton<REIInGameUIManager>.Instance.OnGameOverScreenEnd();
		}
	}

	private void OnDestroy()
	{
		OnDestroyCommon();

		StopAllCoroutines();

		m_animator = null;
	}

	public float ScreenDuration { get { return m_screenDisplayDuration; } }
}
