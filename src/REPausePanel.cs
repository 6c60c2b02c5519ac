using UnityEngine;

/// <summary>
/// Pause screen; it resumes, restarts, or leaves for a menu panel.
/// </summary>
public class REPausePanel : REPanel
{
	[SerializeField] protected CustomToggleButton m_muteMusicButton;
	[SerializeField] protected CustomToggleButton m_muteSoundFxButton;

	private void OnDestroy()
	{
		OnDestroyCommon();

		m_muteMusicButton = null;
		m_muteSoundFxButton = null;
	}

	/// <summary>
	/// Called when play button is clicked
	/// </summary>
	public void OnResumeGameClicked()
	{
		REUISoundsManager.Instance.PlayClickOkSound();

		Singleton<REIInGameUIManager>.Instance.ResumeGameFromPausePanel();
	}

	/// <summary>
	/// Restart the current game
	/// </summary>
	public void RestartGame()
	{
		// Hidden immediately without animation before the restart is requested.
		HideAtStart();

		REGameManager.Instance.RequestGameRestart();
	}

	/// <summary>
	/// Fired when music mute button is clicked
	/// </summary>
	public virtual void OnMusicMute(int muteButtonState)
	{
	}

	/// <summary>
	/// Fired when sound fx mute button is clicked
	/// </summary>
	public virtual void OnFxSoundMute(int muteButtonState)
	{
	}

	/// <summary>
	/// Fired on mute vibration button is clicked
	/// </summary>
	/// <param name="muteButtonState"></param>
	public virtual void OnVibrationButtonClick(int muteButtonState)
	{
	}

	/// <summary>
	/// Called when achievements button is clicked in pause menu
	/// </summary>
	public void GoToAchievements()
	{
		// Only the menu panel index differs between these buttons; the sound plays only if
		// navigation was accepted.
		bool goAchievements = Singleton<REIInGameUIManager>.Instance.GoToHomeMenuScene((int)REMenuManager.MenuPanels.ACHIEVEMENTS);

		if (goAchievements)
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

	/// <summary>
	/// Called when shop button is clicked in pause menu
	/// </summary>
	public void GoToShop()
	{
		bool goShop = Singleton<REIInGameUIManager>.Instance.GoToHomeMenuScene((int)REMenuManager.MenuPanels.SHOP);

		if (goShop)
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

	/// <summary>
	/// Called when stats button is clicked in pause menu
	/// </summary>
	public void GoToStats()
	{
		bool goStats = Singleton<REIInGameUIManager>.Instance.GoToHomeMenuScene((int)REMenuManager.MenuPanels.STATS);

		if (goStats)
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}
}
