/*
 * Revive popup that shows remaining revives against the maximum and offers a video ad to revive.
 * Every ad result is first sent to analytics. A finished ad hides the popup with true. Any other
 * result opens an ad-error confirmation: confirming retries the ad a frame later, and cancelling
 * hides the popup with false, as the close button does.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Text;

using UnityCustom.Ads;
using UnityCustom.Analytics;

public class ARRevivePopup : REPanel
{
	[SerializeField] private Text	m_availableRevivesCntText	= null;

	private void OnDestroy()
	{
		OnDestroyCommon();

		StopAllCoroutines();

		m_availableRevivesCntText	= null;
	}

	protected override void OnDisplay(int displayType)
	{
		base.OnDisplay(displayType);

		ARInGameUIManager ARinGameUI = REIInGameUIManager.Instance as ARInGameUIManager;
		StringBuilder availableRevivesCntStr = REGameManager.GetStringBuilder();
		// With 2 available and a maximum of 3, the text reads "2 / 3".
		availableRevivesCntStr.Append(ARinGameUI.AvailableRevivesCnt).Append(" / ").Append(ARinGameUI.MaxResurrectionsCnt);
		m_availableRevivesCntText.text = availableRevivesCntStr.ToString();
	}

	public void OnAdClicked()
	{
		DisplayVideoAd();

		REUISoundsManager.Instance.PlayClickOkSound();
	}

	private void DisplayVideoAd()
	{
		AdsManager.Instance.TryDisplayVideoAd(OnVideoAdFinished);
	}

	private void DisplayVideoAdNextFrame()
	{
		// The retry coroutine starts only while this component is active and enabled, because
		// StartCoroutine needs an active object.
		if ( isActiveAndEnabled && DisplayVideoAdNextFrameRoutine() != null )
			StartCoroutine(DisplayVideoAdNextFrameRoutine());
	}

	private IEnumerator DisplayVideoAdNextFrameRoutine()
	{
		yield return null;

		DisplayVideoAd();
	}

	private void OnVideoAdFinished(AdShowResult result)
	{
		AnalyticsManager analyticsManager = AnalyticsManager.Instance;
		analyticsManager.SendEvent("Video ads", "Revive", result.ToString(), 0);

		ARInGameUIManager ARinGameUI = REIInGameUIManager.Instance as ARInGameUIManager;
		if (ARinGameUI != null)
		{
			if (result == AdShowResult.FINISHED)
				ARinGameUI.HideRevivePopup(true);
			else
				ARinGameUI.DisplayConfirmationPopup(0, (int)ARConfirmationPopup.Configurations.AD_ERROR, DisplayVideoAdNextFrame, HideRevivePopup);
		}
	}

	private void HideRevivePopup()
	{
		(REIInGameUIManager.Instance as ARInGameUIManager).HideRevivePopup(false);
	}

	public void OnCloseButtonClicked()
	{
		HideRevivePopup();

		REUISoundsManager.Instance.PlayClickOkSound();
	}
}
