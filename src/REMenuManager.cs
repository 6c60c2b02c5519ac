using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Menu-scene UI controller. Keeps a navigation history whose first node is always the home panel
/// and whose last node is the panel on screen; the back key pops it.
/// </summary>
public class REMenuManager : Singleton<REMenuManager>
{
	public enum MenuPanels
	{
		HOME=0,
		SHOP,
		OPTIONS=2,
		ACHIEVEMENTS,
		STATS
	}

	// Delegate
	protected delegate void OnPanelLoadedDelegate(REPanel loadedPanel);

	// Main camera
	[SerializeField] protected Camera m_uiCamera = null;

	// Coins icon
	public Sprite m_ingameMoneySymbol = null;

	// Panels
	protected LinkedList<REPanel> m_panelNavigationList = null;
	/// <summary>
	/// True while DisplayPanelAsync runs; Back ignores input until the async display finishes so
	/// the history is not popped mid-load.
	/// </summary>
	protected bool m_isLoadingPanelAsync = false;

	[Header("Panels Base")]
	[SerializeField] protected REHomePanel m_homePanel = null;
	[SerializeField] protected RELoadingPanel m_loadingPanel = null;
	[SerializeField] protected GameObject m_gameLoadingPanelPrefab = null;
	protected RELoadingPanel m_gameLoadingPanel = null;

	[SerializeField] protected REConfirmationPopup m_confirmationPopup = null;
	[SerializeField] protected RERatingPanel m_ratingPopup = null;
	[SerializeField] protected REDailyRewardPanel m_dailyRewardsPopup = null;
	[SerializeField] protected REInAppPurchaseCompletePopup m_inAppPurchaseCompletePopup = null;

	[Header("Rating Popup")]
	[SerializeField] protected string m_ratingPopupPath = null;

	[Header("In App Popup")]
	[SerializeField] protected string m_inAppPurchasePopupPath = null;

	[Header("Daily rewards")]
	[SerializeField] protected string m_dailyRewardsPopupPath = null;
	[SerializeField] private int m_minGamesBetweenRatingDisplays = 10;
	/// <summary>
	/// Seconds between two daily rewards popups: 60 * 60 * 2 = 7200, i.e. two hours.
	/// </summary>
	[SerializeField] protected int m_minTimeBetweenDailyRewardsDisplay = 7200;	// 60 * 60 * 2 = 7200 seconds = 2 hours

	void OnDestroy()
	{
		OnDestroyCommon();

		StopAllCoroutines();
	}

	protected void OnDestroyCommon()
	{
		m_uiCamera = null;

		// UI
		m_homePanel = null;

		m_loadingPanel = null;

		if (m_panelNavigationList != null)
		{
			m_panelNavigationList.Clear();
			m_panelNavigationList = null;
		}

		m_confirmationPopup = null;
		m_inAppPurchaseCompletePopup = null;

		m_gameLoadingPanelPrefab = null;
		m_gameLoadingPanel = null;
		m_ratingPopup = null;
		m_dailyRewardsPopup = null;
	}

	/// <summary>
	/// Init all panels
	/// </summary>
	public virtual void Init()
	{
		// Registers this object as the singleton instance only if none has been set yet.
		if (Singleton<REMenuManager>.s_instance == null)
		{
			Singleton<REMenuManager>.s_instance = this;
		}

		if (m_panelNavigationList == null)
		{
			m_panelNavigationList = new LinkedList<REPanel>();
		}

		// Home is seeded as the first history entry; Back and HidePanel rely on the list never
		// being empty.
		m_panelNavigationList.AddFirst(m_homePanel);
	}

	/// <summary>
	/// Init all panels
	/// </summary>
	protected virtual void InitPanels()
	{
		m_homePanel.Init();

		// Home is shown only when it is the current last entry, so a history built before this
		// call is respected.
		if (m_panelNavigationList.Last.Value == m_homePanel)
		{
			m_homePanel.Display();
		}

		m_loadingPanel.Init();

		if (m_confirmationPopup != null)
		{
			m_confirmationPopup.Init();
		}

		// Daily rewards is tried before rating; each checks the other is not displayed, so at most
		// one of them opens here.
		TryDisplayDailyRewardsPopup();
		TryDisplayRatingPopup();
	}

	public virtual bool PlayGame()
	{
		// Refuses while a scene is already loading; the return value lets callers play the click
		// sound only on success.
		if(!REScenesManager.Instance.IsLoading)
		{
			DisplayLoadingPanel(true);

			REScenesManager.Instance.LoadGameScene();

			return true;
		}

		return false;
	}

	/// <summary>
	/// Update the UIManager
	/// </summary>
	public virtual void UpdateManager(float deltaTime)
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Back();
		}
	}

	/// <summary>
	/// Called when back key is typed
	/// </summary>
	public virtual void Back()
	{
		// Back is ignored while an async panel display is in progress.
		if(m_isLoadingPanelAsync)
		{
			return;
		}

		// First check if the in app purchase popup is displayed
		if(m_inAppPurchaseCompletePopup != null && m_inAppPurchaseCompletePopup.IsDisplayed)
		{
			m_inAppPurchaseCompletePopup.Hide();
		}
		else
		{
			// An open confirmation popup swallows the back key; it must be closed with its own
			// buttons.
			if(m_confirmationPopup!=null && m_confirmationPopup.IsDisplayed)
			{
				return;
			}

			REPanel panel = m_panelNavigationList.Last.Value;
			// HidePanel does nothing when only home is left, so the check below still sees home as
			// last.
			HidePanel(panel);

			// If no more panels are in the queue
			if(m_panelNavigationList.Last.Value == m_homePanel)
			{
				// Back on home alone asks to quit; otherwise the history is reset to just home.
				if (panel == m_homePanel)
				{
					TryQuitGame();
				}
				else
				{
					m_panelNavigationList.Clear();
					m_panelNavigationList.AddFirst(m_homePanel);
				}
			}
		}
	}

	public virtual void TryDisplayPanelOnSceneLoaded(int panelToDisplay)
	{
	}

	/// <summary>
	/// Displays panels
	/// </summary>
	/// <param name="panel">Panel to display</param>
	/// <param name="addPanelToList">If the panel must be added to the panel history</param>
	public void DisplayPanel(REPanel panel, int displayType = 0, bool addPanelToList = true)
	{
		// The current last entry is hidden before the new panel shows; with addPanelToList false
		// the hidden panel stays in the history.
		m_panelNavigationList.Last.Value.Hide(displayType);

		panel.Display(displayType);

		if (addPanelToList)
		{
			m_panelNavigationList.AddLast(panel);
		}
	}

	/// <summary>
	/// Displays panels asynchronously
	/// </summary>
	/// <param name="panel">Panel to display</param>
	/// <param name="displayType">How the panel must be displayed</param>
	/// <param name="hideLoadingPanel">If the loading panel must be hidden on panel displayed</param>
	/// <returns></returns>
	public IEnumerator DisplayPanelAsync(REPanel panel, int displayType = 0, bool hideLoadingPanel = true)
	{
		m_isLoadingPanelAsync = true;

		REPanel formerLastPanel = m_panelNavigationList.Last.Value;
		// Added before the display finishes so the history already points to the new panel while
		// it loads.
		m_panelNavigationList.AddLast(panel); // We already say that this is the new panel to display

		yield return StartCoroutine(panel.DisplayAsync(displayType));

		// The previous panel is hidden only after the new one is fully displayed, so the screen is
		// never empty in between.
		formerLastPanel.Hide(displayType);

		if(hideLoadingPanel)
		{
			HideLoadingPanel();
		}

		m_isLoadingPanelAsync = false;
	}

	/// <summary>
	/// Hides a panel
	/// </summary>
	/// <param name="panel">Panel to hide</param>
	/// <param name="hideType">How to hide</param>
	public void HidePanel(REPanel panel, int hideType = 0)
	{
		// The first entry is never removed, so home always stays as the bottom of the history.
		if (m_panelNavigationList.Count > 1)
		{
			m_panelNavigationList.Last.Value.Hide(hideType);

			// The last panel is also removed from the list
			m_panelNavigationList.RemoveLast();

			// Then display the previous one
			m_panelNavigationList.Last.Value.Display();
		}
	}

	/// <summary>
	/// Displays the loading panel
	/// </summary>
	public void DisplayLoadingPanel(bool onGameLoading = false, RELoadingPanel.OnStartAnimEndedDelegate onStartAnimEnded = null)
	{
		// The game-loading prefab is used only when loading the game scene and a prefab is
		// assigned; otherwise the regular panel is shown and the callback runs at once.
		if (!onGameLoading || m_gameLoadingPanelPrefab == null)
		{
			// Normal behavior
			m_loadingPanel.DisplayLoadingPanel();

			if (onStartAnimEnded != null)
			{
				onStartAnimEnded();
			}
		}
		else
		{
			// Special behaviour
			if (m_gameLoadingPanel == null)
			{
				// Created lazily on first game load and reused afterwards.
				m_gameLoadingPanel = GameObject.Instantiate(m_gameLoadingPanelPrefab).GetComponent<RELoadingPanel>();
				m_gameLoadingPanel.Init();
			}

			REGameManager.Instance.SetGameLoadingPanel(m_gameLoadingPanel);

			m_gameLoadingPanel.DisplayLoadingPanel(0, onStartAnimEnded);
		}
	}

	/// <summary>
	/// Hides the loading panel
	/// </summary>
	public void HideLoadingPanel()
	{
		if(m_loadingPanel != null)
		{
			m_loadingPanel.Hide();
		}
	}

	public bool GoToHome()
	{
		// Returns false when home is already displayed. Home is briefly added on top, then the
		// whole history is replaced by home alone.
		if (!m_homePanel.IsDisplayed)
		{
			DisplayPanel(m_homePanel, 0, true);

			m_panelNavigationList.Clear();
			m_panelNavigationList.AddFirst(m_homePanel);

			return true;
		}

		return false;
	}

	public virtual void DisplayMenuTutorialPanel(RETutorialPanelInfo tutorialInfo, REMenuTutorialContent content, REPanel parent)
	{
	}

	public virtual void HideMenuTutorialPanel()
	{
	}

	public virtual bool IsMenuTutorialDisplayed()
	{
		return false;
	}

	public virtual void OnSkinPurchased()
	{
	}

	private void TryDisplayRatingPopup()
	{
		REPlayerSettingsManager sm = REPlayerSettingsManager.Instance;

		if (!sm.MustDisplayRatingPopup())
		{
			return;
		}

		// Dates are compared as short date strings, so at most one rating request per calendar
		// day.
		if (sm.GetLastRatingRequestDate() == DateTime.Now.Date.ToShortDateString())
		{
			return;
		}

		// Dont display popup if another is displayed at the same time
		if (IsMenuTutorialDisplayed() || IsDailyRewardsPopupDisplayed())
		{
			return;
		}

		int ratingPopupLastGameNumber = sm.GetRatingPopupLastGameNumberDisplayed();
		int gamesCount = REStatsManager.Instance.GetGamesCnt();

		// Example: with the default of 10, if the popup last showed at game 5 it shows again from
		// game 15.
		if (gamesCount - ratingPopupLastGameNumber >= m_minGamesBetweenRatingDisplays)
		{
			// Sets the game number of the last rating popup
			sm.SetRatingPopupLastGameNumberDisplayed(gamesCount);

			// Update last rating request date
			sm.SetLastRatingRequestDate(DateTime.Now.Date.ToShortDateString());

			// Then display the popup
			DisplayRatingPopup();
		}
	}

	public void DisplayRatingPopup()
	{
		if(m_ratingPopup == null)
		{
			GameObject ratingPopupPrefab = Resources.Load<GameObject>(m_ratingPopupPath);

			m_ratingPopup = GameObject.Instantiate(ratingPopupPrefab).GetComponent<RERatingPanel>();
			m_ratingPopup.Init();
			m_ratingPopup.SetRenderCamera(m_uiCamera);
		}

		m_ratingPopup.Display();
	}

	private bool IsRatingPopupDisplayed()
	{
		if(m_ratingPopup != null)
		{
			return m_ratingPopup.IsDisplayed;
		}

		return false;
	}

	private void TryDisplayDailyRewardsPopup()
	{
		REPlayerSettingsManager sm = REPlayerSettingsManager.Instance;

		// The case when reward has already been accepted
		if (sm.GetLastFullfilledRewardDate() == DateTime.Now.Date.ToShortDateString())
		{
			return;
		}

		// Check if popup should be displayed
		string previousRewardsDisplayDatetime = sm.GetLastRewardsDisplayDatetime();
		DateTime previousRewardsDisplayDatetimeResult;
		// An empty or unparsable stored datetime counts as no previous display, so the popup may
		// show.
		if (!string.IsNullOrEmpty(previousRewardsDisplayDatetime) && DateTime.TryParse(previousRewardsDisplayDatetime, out previousRewardsDisplayDatetimeResult))
		{
			// Fewer than m_minTimeBetweenDailyRewardsDisplay seconds since the last display
			// suppresses it.
			if (DateTime.Now.Subtract(previousRewardsDisplayDatetimeResult).TotalSeconds < m_minTimeBetweenDailyRewardsDisplay)
			{
				return;
			}
		}

		// Dont display popup if another is displayed at the same time
		if (IsMenuTutorialDisplayed() || IsRatingPopupDisplayed())
		{
			return;
		}

		// Update last reward display datetime
		sm.SetLastRewardsDisplayDatetime(DateTime.Now.ToString());

		// Then display the popup
		DisplayDailyRewardsPopup();
	}

	public void DisplayDailyRewardsPopup()
	{
		if (m_dailyRewardsPopup == null)
		{
			// The popup prefab is loaded from Resources and instantiated only on first use; later
			// calls reuse it.
			GameObject dailyRewardsPopupPrefab = Resources.Load<GameObject>(m_dailyRewardsPopupPath);

			m_dailyRewardsPopup = GameObject.Instantiate(dailyRewardsPopupPrefab).GetComponent<REDailyRewardPanel>();
			m_dailyRewardsPopup.Init();
			m_dailyRewardsPopup.SetRenderCamera(m_uiCamera);
		}

		m_dailyRewardsPopup.Display();
	}

	private bool IsDailyRewardsPopupDisplayed()
	{
		if (m_dailyRewardsPopup != null)
		{
			return m_dailyRewardsPopup.IsDisplayed;
		}

		return false;
	}

	/// <summary>
	/// Shows the in app purchase complete popup
	/// </summary>
	public void DisplayInAppPurchaseCompletePopup(REShopItem shopItem)
	{
		// We must be sure that the loading panel is hidden
		if (m_loadingPanel != null)
		{
			m_loadingPanel.Hide();
		}

		if(m_inAppPurchaseCompletePopup == null)
		{
			GameObject inAppPurchaseCompletePopupPrefab = Resources.Load<GameObject>(m_inAppPurchasePopupPath);
			m_inAppPurchaseCompletePopup = GameObject.Instantiate(inAppPurchaseCompletePopupPrefab).GetComponent<REInAppPurchaseCompletePopup>();
			m_inAppPurchaseCompletePopup.Init();
			m_inAppPurchaseCompletePopup.SetRenderCamera(m_uiCamera);
		}

		m_inAppPurchaseCompletePopup.Display(shopItem);
	}

	public virtual void TryQuitGame()
	{
	}

	protected void QuitGame()
	{
		// On quit game
		Application.Quit();
	}
}
