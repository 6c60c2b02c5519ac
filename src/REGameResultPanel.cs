using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Result screen; each navigation button returns to the menu scene opening the matching MenuPanels
/// value.
/// </summary>
public class REGameResultPanel : REPanel 
{
	[SerializeField] protected Text m_currentGameScoreText = null;
	[SerializeField] protected Text m_bestScoreText = null;
	[SerializeField] protected Text m_moneyText = null;

	protected override void OnDestroyCommon()
	{
		base.OnDestroyCommon();

		m_currentGameScoreText = null;
		m_bestScoreText = null;
		m_moneyText = null;
	}

	/// <summary>
	/// Shows the run's score, the best score and the money saved.
	/// </summary>
	public void Display(int score, int bestScore, int money)
	{
		m_currentGameScoreText.text = score + " t";
		m_bestScoreText.text = bestScore + " t";
		m_moneyText.text = money + " t";

		Display();
	}

	/// <summary>
	/// Called when home button is clicked
	/// </summary>
	public void GoToHome()
	{
		// The click sound plays only if the scene change was accepted.
		bool goToHome = Singleton<REIInGameUIManager>.Instance.GoToHomeMenuScene((int)REMenuManager.MenuPanels.HOME);

		if (goToHome)
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

	/// <summary>
	/// Called when play again button is clicked
	/// </summary>
	public void RestartGame()
	{
		// No click sound plays here, unlike the other buttons.
		REGameManager.Instance.RequestGameRestart();
	}

	/// <summary>
	/// Called when shop button is clicked
	/// </summary>
	public void GoToShop()
	{
		bool goToShop = Singleton<REIInGameUIManager>.Instance.GoToHomeMenuScene((int)REMenuManager.MenuPanels.SHOP);

		if (goToShop)
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

	/// <summary>
	/// Called when bouton achievements is clicked
	/// </summary>
	public void GoToAchievements()
	{
		bool goAchievements = Singleton<REIInGameUIManager>.Instance.GoToHomeMenuScene((int)REMenuManager.MenuPanels.ACHIEVEMENTS);

		if (goAchievements)
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

	/// <summary>
	/// Called when home options is clicked
	/// </summary>
	public void GoToOptions()
	{
		bool goOptions = Singleton<REIInGameUIManager>.Instance.GoToHomeMenuScene((int)REMenuManager.MenuPanels.OPTIONS);

		if (goOptions)
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

		/// <summary>
	/// Called when stats button is clicked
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
