/*
 * Shows the player's money and best score on a menu panel and routes its button clicks to the menu
 * manager. OnDisplay fills both texts each time the panel is shown, and UpdateMoneyUI refreshes
 * only the money. Each menu button plays the click sound only when the menu manager's display call
 * returns true. The best-score button opens a Google leaderboard, and a failed display brings up a
 * popup that calls OnBestScoreClick again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCustom.Social;

public class ARCommonMenuPanel : REPanel
{
	[SerializeField]
	protected Text m_currentBestScoreText;
	[SerializeField]
	protected Text m_currentMoneyText;

	/// <summary>
	/// Runs the shared teardown before dropping the text references.
	/// </summary>
	void OnDestroy()
	{
		OnDestroyCommon();
		
		m_currentBestScoreText = null;
		m_currentMoneyText = null;
	}

	protected override void OnDisplay(int displayType)
	{
		
		base.OnDisplay(displayType);
		ARPlayerSettingsManager playerSettingsManager = Singleton<REPlayerSettingsManager>.Instance as ARPlayerSettingsManager;
		m_currentMoneyText.text = playerSettingsManager.GetMoney()+" t";
		m_currentBestScoreText.text = Singleton<REStatsManager>.Instance.GetBestScore() + " t";
		
	}

	public void OnOptionsClicked()
	{
		if((Singleton<REMenuManager>.Instance as ARMenuManager).DisplayOptions(ARMenuManager.OptionsDisplayTypes.DEFAULT))
			REUISoundsManager.Instance.PlayClickOkSound();
	}

	public void OnShopClicked()
	{
		if((Singleton<REMenuManager>.Instance as ARMenuManager).DisplayShopPanel(0, REShopManager.ShopItemFamilyCategory.ALL))
			REUISoundsManager.Instance.PlayClickOkSound();
	}

	public void OnStatsClicked()
	{
		if((Singleton<REMenuManager>.Instance as ARMenuManager).DisplayStatsPanel(0))
			REUISoundsManager.Instance.PlayClickOkSound();
	}

	public void OnMissionsClicked()
	{
		if((Singleton<REMenuManager>.Instance as ARMenuManager).DisplayAchievementsPanel(0))
			REUISoundsManager.Instance.PlayClickOkSound();
	}

	public void OnPlayGameClicked()
	{
		if(Singleton<REMenuManager>.Instance.PlayGame())
			REUISoundsManager.Instance.PlayClickOkSound();
	}

	public void OnBestScoreClick()
	{
		SocialNetworksManager socialNetworksManager = SocialNetworksManager.Instance;
		// Without Google Play services the click does nothing, not even the sound.
		if (socialNetworksManager.IsUsingGooglePlayServices())
		{
			// The result comes back later through OnGoogleLeaderboardDisplayed.
			socialNetworksManager.TryDisplayGoogleLeaderboard(0, OnGoogleLeaderboardDisplayed);
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}
	
	private void OnGamecenterLeaderboardDisplayed(bool success)
	{
		if(!success)
			(Singleton<REMenuManager>.Instance as ARMenuManager).DisplayConfirmationPopup(ARMenuManager.ConfirmationPopupType.DEFAULT, (int)ARConfirmationPopup.Configurations.GAMECENTER_CONNECTION_ERROR, OnBestScoreClick, null);
	}

	void OnGoogleLeaderboardDisplayed (bool success) 
	{
		// The popup gets OnBestScoreClick as its callback, so accepting it retries the
		// leaderboard.
		if(!success)
			(Singleton<REMenuManager>.Instance as ARMenuManager).DisplayConfirmationPopup(ARMenuManager.ConfirmationPopupType.DEFAULT, (int)ARConfirmationPopup.Configurations.GOOGLE_LOGIN_ERROR, OnBestScoreClick, null);
		else
		{
			SocialNetworksManager.Instance.SetUserAllowedGooglePlayServices(true);//Save this information to be sure not to throw again the same popup.
		}

	}

	/// <summary>
	/// Uses the same money formatting as OnDisplay and leaves the best score untouched.
	/// </summary>
	public void UpdateMoneyUI()
	{
		ARPlayerSettingsManager playerSettingsManager = Singleton<REPlayerSettingsManager>.Instance as ARPlayerSettingsManager;
		m_currentMoneyText.text = playerSettingsManager.GetMoney()+" t";
	}
}
