using UnityEngine;
using UnityEngine.UI;
using System;

using UnityCustom.Ads;

/// <summary>
/// In-game UI of a run: score, group size and power icons, the pause and count-down panels, the
/// game over, revive popup and result screens, gameplay change banners, tips and popups.
/// </summary>
public class ARInGameUIManager : REIInGameUIManager
{
	#region Serialized

	[SerializeField]
	[Header("HUD")]
	private Text m_scoreText = null;
	[SerializeField]
	private Text m_groupSizeText = null;
	[SerializeField]
	private Text m_scoreMultiplierText = null;
	[SerializeField]
	private GameObject m_teamFullBonusObject = null;
	[SerializeField]
	private ARPowerIconsManager m_powerIconsManager = null;

	[SerializeField]
	[Header("Panels")]
	private REPausePanel m_pausePanel = null;
	[SerializeField]
	private RECountDownPanel m_countDownPanel = null;
	[SerializeField]
	private REGameOverPanel m_gameOverPanel = null;
	[SerializeField]
	private ARRevivePopup m_revivePopup = null;
	[SerializeField]
	private REGameResultPanel m_resultPanel = null;
	[SerializeField]
	private ARScoreBonusResultPart m_scoreBonusResultPart = null;
	[SerializeField]
	private ARGameplayChangePanel m_gameplayChangePanel = null;
	[SerializeField]
	private RETutorialPanel m_tutorialPanel = null;
	[SerializeField]
	private REMenuTutorialPanel m_menuTutorialPanel = null;
	[SerializeField]
	private REConfirmationPopup m_confirmationPopup = null;
	[SerializeField]
	private ARCloudSavePopup m_cloudSavePopup = null;
	[SerializeField]
	private RERewardsResultPopup m_rewardsResultPopup = null;

	[SerializeField]
	[Header("Revive")]
	private int m_maxResurrectionsCnt = 1;

	[SerializeField]
	[Header("Sounds")]
	private ARInGameUISoundsManager m_uiSoundsManager = null;

	#endregion

	#region Private

	private ARInGameManager m_inGameManager;
	private bool m_isGameOver;
	private int m_usedRevivesCnt;
	private float m_currentScore;
	/// <summary>
	/// Part of the score earned through the landscape multiplier and the full team.
	/// </summary>
	private float m_bonusScore;
	private float m_scoreMultiplier = 1f;
	private bool m_isTeamFull;
	private float m_gameplayChangePanelHideTime;

	#endregion

	private void OnDestroy()
	{
		m_scoreText = null;
		m_groupSizeText = null;
		m_scoreMultiplierText = null;
		m_teamFullBonusObject = null;
		m_powerIconsManager = null;
		m_pausePanel = null;
		m_countDownPanel = null;
		m_gameOverPanel = null;
		m_revivePopup = null;
		m_resultPanel = null;
		m_scoreBonusResultPart = null;
		m_gameplayChangePanel = null;
		m_tutorialPanel = null;
		m_menuTutorialPanel = null;
		m_confirmationPopup = null;
		m_cloudSavePopup = null;
		m_rewardsResultPopup = null;
		m_uiSoundsManager = null;
		m_inGameManager = null;
	}

	#region Init

	/// <summary>
	/// Runs before each run's first landscape is applied; a restart from the result screen closes
	/// it here.
	/// </summary>
	public void Init()
	{
		if (m_inGameManager == null)
		{
			m_inGameManager = Singleton<REIInGameManager>.Instance as ARInGameManager;
		}

		if (m_uiSoundsManager == null)
		{
			m_uiSoundsManager = REUISoundsManager.Instance as ARInGameUISoundsManager;
		}

		// Its Init forgets the banner shown, so a banner left by the former run is closed first
		if (m_gameplayChangePanel.IsDisplayed)
		{
			m_gameplayChangePanel.Hide();
		}

		m_pausePanel.Init();
		m_countDownPanel.Init();
		m_gameOverPanel.Init();
		m_revivePopup.Init();
		m_resultPanel.Init();
		m_gameplayChangePanel.Init();
		m_tutorialPanel.Init();
		m_menuTutorialPanel.Init();
		m_confirmationPopup.Init();
		m_cloudSavePopup.Init();
		m_powerIconsManager.Init();

		m_resultPanel.Hide();
	}

	public void OnNewGame(int groupSize)
	{
		m_isGameOver = false;
		m_usedRevivesCnt = 0;
		m_currentScore = 0f;
		m_bonusScore = 0f;
		m_scoreText.text = "0 t";

		OnGroupSizeChanged(groupSize, true);
	}

	#endregion

	#region HUD

	/// <summary>
	/// Called each frame of the run, not while it is paused.
	/// </summary>
	public void UpdateUI()
	{
		m_powerIconsManager.UpdateIcons();

		if (m_gameplayChangePanel.IsDisplayed && Time.time >= m_gameplayChangePanelHideTime)
		{
			m_gameplayChangePanel.Hide();
		}
	}

	public void OnGroupSizeChanged(int newGroupSize, bool isCharacterAdded)
	{
		m_groupSizeText.text = newGroupSize.ToString();
	}

	/// <summary>
	/// scoreAdded already carries the landscape multiplier and the full team bonus.
	/// </summary>
	public void OnScoreChanged(float scoreAdded)
	{
		m_currentScore += scoreAdded;

		float bonusCoef = m_isTeamFull ? m_scoreMultiplier * 2f : m_scoreMultiplier;
		if (bonusCoef > 1f)
		{
			m_bonusScore += scoreAdded - scoreAdded / bonusCoef;
		}

		m_scoreText.text = Mathf.RoundToInt(m_currentScore) + " t";
	}

	/// <summary>
	/// The multiplier shows only in landscapes that change the score.
	/// </summary>
	public void ChangeScoreMultiplier(float scoreMultiplier)
	{
		m_scoreMultiplier = scoreMultiplier;

		m_scoreMultiplierText.text = "x" + scoreMultiplier;
		m_scoreMultiplierText.gameObject.SetActive(scoreMultiplier != 1f);
	}

	/// <summary>
	/// A full team doubles the score.
	/// </summary>
	public void OnTeamFull()
	{
		m_isTeamFull = true;
		m_teamFullBonusObject.SetActive(true);
	}

	/// <summary>
	/// Also called before Init, to clear the former run's full team.
	/// </summary>
	public void OnTeamNotFull()
	{
		m_isTeamFull = false;
		m_teamFullBonusObject.SetActive(false);
	}

	/// <summary>
	/// A banner shown while a former one is up replaces it.
	/// </summary>
	public void DisplayGameplayChangePanel(ARInGameManager.GameplayTypes gameplay)
	{
		m_gameplayChangePanel.Hide();

		if (m_gameplayChangePanel.Display(gameplay))
		{
			m_gameplayChangePanelHideTime = Time.time + m_gameplayChangePanel.PanelDuration;
		}
	}

	#endregion

	#region Pause

	/// <summary>
	/// Pause button. The click sound plays only when the pause panel opened.
	/// </summary>
	public void OnPauseClicked()
	{
		if (DisplayPausePanel())
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}

	/// <summary>
	/// No pause over the game over, a tip or the pause panel itself. Pausing during the count-down
	/// stops it: the game is still paused.
	/// </summary>
	public override bool DisplayPausePanel()
	{
		if (m_isGameOver || m_pausePanel.IsDisplayed || m_tutorialPanel.IsDisplayed)
		{
			return false;
		}

		if (m_countDownPanel.IsDisplayed)
		{
			m_countDownPanel.StopCountDown();
		}
		else
		{
			REGameManager.Instance.PauseGame();
		}

		m_pausePanel.Display();
		return true;
	}

	/// <summary>
	/// The game stays paused until the count-down ends.
	/// </summary>
	public override void ResumeGameFromPausePanel()
	{
		m_pausePanel.Hide();
		m_countDownPanel.Display();
	}

	public override void OnCountDownScreenEnd()
	{
		m_countDownPanel.Hide();
		REGameManager.Instance.UnPauseGame();
	}

	#endregion

	#region Game Over

	public void DisplayGameOverPanel()
	{
		m_isGameOver = true;
		// The game stays paused from here on, so a banner still shown would never hide itself
		if (m_gameplayChangePanel.IsDisplayed)
		{
			m_gameplayChangePanel.Hide();
		}
		m_gameOverPanel.Display();
		m_uiSoundsManager.PlayGameoverSound();
	}

	public float GetGameOverScreenDuration()
	{
		return m_gameOverPanel.ScreenDuration;
	}

	/// <summary>
	/// The panel may report its end twice; the first ends it. A revive is offered while some are
	/// left and a video can be shown.
	/// </summary>
	public override void OnGameOverScreenEnd()
	{
		if (!m_gameOverPanel.IsDisplayed)
		{
			return;
		}

		m_gameOverPanel.Hide();

		if (AvailableRevivesCnt > 0 && AdsManager.Instance.IsVideoAdAvailable())
		{
			m_revivePopup.Display();
		}
		else
		{
			DisplayResult();
		}
	}

	public int AvailableRevivesCnt
	{
		get
		{
			return m_maxResurrectionsCnt - m_usedRevivesCnt;
		}
	}

	public int MaxResurrectionsCnt
	{
		get
		{
			return m_maxResurrectionsCnt;
		}
	}

	/// <summary>
	/// Revives the last character after a watched video, else ends the game.
	/// </summary>
	public void HideRevivePopup(bool mustRevive)
	{
		m_revivePopup.Hide();

		if (mustRevive)
		{
			++m_usedRevivesCnt;
			m_isGameOver = false;
			m_inGameManager.ReviveLastCharacter();
		}
		else
		{
			DisplayResult();
		}
	}

	/// <summary>
	/// The run and the day's reward, earned by the first game of the day, are folded in first, so
	/// the best score and money shown include them; the reward popup then shows over the result.
	/// </summary>
	private void DisplayResult()
	{
		m_inGameManager.OnGameEndConfirmed();
		int score = m_inGameManager.LastGameStatsData.m_lastGameFood;
		// The run's score reaches the leaderboard, its new stats the cloud save once back in the menu.
		ARSocialNetworkManager socialNetworksManager = UnityCustom.Social.SocialNetworksManager.Instance as ARSocialNetworkManager;
		socialNetworksManager.SendGoogleScore(score, (int)ARSocialNetworkManager.Leaderboards.BEST_SCORE);
		socialNetworksManager.MustSaveOnGoogle = true;
		int consecutiveRewards = REPlayerSettingsManager.Instance.TryFulfillDailyReward();

		m_resultPanel.Display(score, Singleton<REStatsManager>.Instance.GetBestScore(), REPlayerSettingsManager.Instance.GetMoney());

		int bonusScore = Mathf.RoundToInt(m_bonusScore);
		if (bonusScore > 0)
		{
			m_scoreBonusResultPart.Display(" +" + bonusScore + " t");
		}
		else
		{
			m_scoreBonusResultPart.Hide();
		}

		m_uiSoundsManager.PlayGameResultSound();
		m_inGameManager.OnResultDisplayed();

		if (consecutiveRewards >= 0)
		{
			m_rewardsResultPopup.Init(consecutiveRewards, REAchievementsManager.Instance.GetDailyRewards(), null);
			m_rewardsResultPopup.Display();
		}
	}

	#endregion

	#region Tutorials

	/// <summary>
	/// The game is paused while a tip is read.
	/// </summary>
	public override void DisplayTutorialPanel(RETutorialPanelInfo tutorialInfo, RETutorialPanelContent content, RETutorialTriggerInfo tutorialTriggerInfo)
	{
		REGameManager.Instance.PauseGame();
		m_tutorialPanel.Display(tutorialInfo, content, tutorialTriggerInfo);
	}

	public override void HideTutorialPanel()
	{
		m_tutorialPanel.Hide();
		REGameManager.Instance.UnPauseGame();
	}

	public override void DisplayMenuTutorialPanel(RETutorialPanelInfo tutorialInfo, REMenuTutorialContent content, REPanel parent)
	{
		// The content lives under the panel until it hides (REMenuTutorialContent.OnHide)
		content.transform.SetParent(m_menuTutorialPanel.transform, false);
		m_menuTutorialPanel.Display(content, parent);
	}

	public override void HideMenuTutorialPanel()
	{
		m_menuTutorialPanel.Hide();
	}

	#endregion

	#region Popups

	/// <summary>
	/// configurationIdx is an ARConfirmationPopup.Configurations value.
	/// </summary>
	public void DisplayConfirmationPopup(int displayType, int configurationIdx, REConfirmationPopup.OnButtonClickedDelegate onValidateClicked, REConfirmationPopup.OnButtonClickedDelegate onCancelClicked)
	{
		m_confirmationPopup.Display(displayType, configurationIdx, onValidateClicked, onCancelClicked);
	}

	/// <summary>
	/// onChoiceConfirmed receives true when the cloud save is kept.
	/// </summary>
	public void DisplayCloudSavePopup(string cloudGameTime, string cloudSaveDate, string localGameTime, string localSaveDate, Action<bool> onChoiceConfirmed)
	{
		m_cloudSavePopup.Display(cloudGameTime, cloudSaveDate, localGameTime, localSaveDate, onChoiceConfirmed);
	}

	#endregion
}
