using UnityEngine;
using System.Collections;
using System.Text;
using UnityCustom.Sounds;
using UnityCustom.Social;

/// <summary>Main game manager, it is present thoughout all the game on every scene.</summary>
///     <see cref="REMenuManager"></see>
///     <see cref="REIInGameManager"></see>
public class REGameManager : Singleton<REGameManager>
{
    /// <summary>Used to avoid garbage generation, use only from the main thread</summary>
    private static StringBuilder s_stringBuilder;

	/// <summary>Menu manager reference</summary>
    private REMenuManager m_menuManager;
	/// <summary>Is currently in the menu scene?</summary>
    private bool m_isInMenuScene;

	/// <summary>Reference to the current loading panel while on the game scene</summary>
    private RELoadingPanel m_gameLoadingPanel;
	/// <summary>Is the current game ready?</summary>
    private bool m_isGameReady;
	/// <summary>Is the game paused?</summary>
    private bool m_isPaused;
	/// <summary>Current game level manager reference</summary>
    private REIInGameManager m_inGameManager;
	/// <summary>Game start time (when the game was open)</summary>
    private float m_startTime;

    #region INSPECTOR PROPERTIES

    [SerializeField][Header("Loading")] 
    private float m_gameSceneInitDelay = 1f;

    [SerializeField]
    private SoundMixingManager m_soudMixingManager;

    #endregion

    /// <summary>Gets the string builder (flyweight pattern), call only in main thread! (alernatively create new StringBuilder if you are not in main thread - object creation/modification is not thread safe)</summary>
    /// <returns>String builder reference</returns>
    public static StringBuilder GetStringBuilder()
    {
        if (s_stringBuilder == null)
        {
            s_stringBuilder = new StringBuilder(150);
        }
        else
        {
            // The same instance is handed out every time and cleared here, so a caller must be
            // done with its previous contents before calling again.
            s_stringBuilder.Length = 0;
        }
        return s_stringBuilder;
    }

	/// <summary>Unity call when this object is destroyed</summary>
	protected void OnDestroy()
	{
		m_menuManager = null;
		m_gameLoadingPanel = null;
		m_inGameManager = null;
        m_soudMixingManager = null;
	}

    /// <summary>Unity call when focus changes</summary>
    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            ClearNotifications();
        }
    }

    /// <summary>Unity call when focus changes (we can use focus or pause depending on use case)</summary>
    public void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            ClearNotifications();
        }
    }

    /// <summary>Clear notifications we raised while the game was open in the device notification bar</summary>
    private void ClearNotifications()
    {
    }

    /// <summary>Unity awak call</summary>
	protected void Awake()
	{
		// A copy brought in by a later scene load finds another instance registered and removes
		// itself at once, so only the first object survives across scenes.
		if (Singleton<REGameManager>.Instance != this)
		{
			MonoBehaviour.DestroyImmediate (gameObject);
			return;
		}
        DontDestroyOnLoad(gameObject);
        // Seconds since the application started, as seen at Awake.
        m_startTime = Time.time;
        Screen.sleepTimeout = SleepTimeout.NeverSleep; //on mobile devices, prevent game from going to sleep
    }

    /// <summary>Init first on the main thread</summary>
    private IEnumerator Start()
    {
		Application.targetFrameRate = 60; //force at most 60 frames per second
        if (m_soudMixingManager != null)
        {
            m_soudMixingManager.Init();
        }

        if (m_menuManager == null)
        {
            m_menuManager = Singleton<REMenuManager>.Instance;
        }

        // Google Play Services initialization is pushed to the next frame.
        yield return null;

        if (Singleton<SocialNetworksManager>.Instance.IsUsingGooglePlayServices())
        {
            Singleton<SocialNetworksManager>.Instance.InitGooglePlayServices();
        }

        ClearNotifications();
    }

    /// <summary>Unity call signaling that a level was loaded, we use this instead of Unity Start(), to guarantee that the event will be signaled at the main menu screen even
    /// if the method is called during the first frame</summary>
    /// <param name="level">Unity level index</param>
    public void OnLevelWasLoaded(int level)
    {
        if (!enabled)
        {
            enabled = true;
        }
        // The same duplicate check as in Awake, since a scene load can bring in another copy of
        // this object.
        if (Singleton<REGameManager>.Instance != this)
        {
            MonoBehaviour.Destroy(gameObject);
            return;
        }

        Singleton<REResourcesManager>.Instance.OnLevelLoaded(level);

        if (Singleton<REScenesManager>.Instance.IsGameScene(level))
        {
            OnGameSceneLoaded();
        }
        else
        {
            m_menuManager = Singleton<REMenuManager>.Instance;
            if (m_menuManager != null)
            {
                m_menuManager.Init();
            }

			// Entering a menu always restores normal time, so a pause left over from a level does
			// not carry into the menu.
			UnPauseGame();

            m_isInMenuScene = true;
            m_isGameReady = false;
        }
    }

	/// <summary>Called when a game scene was loaded</summary>
    private void OnGameSceneLoaded()
    {
        m_isGameReady = false;
        m_isInMenuScene = false;

        // A registered loading panel means the level start waits behind it; without one the level
        // starts in the same call.
        if (m_gameLoadingPanel != null)
        {
            StartCoroutine(WaitForGameSceneInit());
        }
        else
        {
            StartGameAfterSceneLoading();
        }
    }

    /// <summary>Wait the init delay after setting game scene active to init level logic - this way, we avoid first frame deltaTime to be too large</summary>
    private IEnumerator WaitForGameSceneInit()
    {
        // Flagging as paused keeps Update from driving the level during the delay; Time.timeScale
        // is left untouched.
        m_isPaused = true;
        Singleton<REIInGameManager>.Instance.PrepareGameLevel();
        // WaitForSeconds counts scaled time, so this delay only elapses while Time.timeScale is
        // above zero.
        yield return new WaitForSeconds(m_gameSceneInitDelay); //wait to avoid time simulation catch up at first frame due to delays caused by loading/initializing
        m_gameLoadingPanel.Hide(0);
        StartGameAfterSceneLoading();
    }

    /// <summary>Start game after scene is loaded</summary>
    private void StartGameAfterSceneLoading()
    {
        if (m_inGameManager == null)
        {
            m_inGameManager = Singleton<REIInGameManager>.Instance;
        }
        
        // When the level needs no initialization, m_isGameReady stays false and Update never
        // drives the level, though time is still resumed below.
        if (m_inGameManager != null && m_inGameManager.MustBeInitialized())
        {
            m_inGameManager.InitGameLevel(); //now initialize game logic
            m_isGameReady = true;
        }
        UnPauseGame();
    }
	
	/// <summary>Sets the current game loading panel being used</summary>
	/// <param name="loadingPanel">Loading panel reference</param>
    public void SetGameLoadingPanel(RELoadingPanel loadingPanel)
    {
        m_gameLoadingPanel = loadingPanel;
    }

    /// <summary>Unity call on every frame</summary>
	private void Update()
	{
        // Menu updates run even while paused; level updates need both a ready level and no pause.
        if (m_isInMenuScene)
        {
            float deltaTime = Time.deltaTime;
            m_menuManager.UpdateManager(deltaTime);
        }
        else if (m_isGameReady && !m_isPaused)
        {
            float deltaTime = Time.deltaTime;
            if (m_inGameManager == null)
            {
                m_inGameManager = Singleton<REIInGameManager>.Instance;
            }
            m_inGameManager.UpdateManager(deltaTime);
        }
    }

	/// <summary>Pause the game</summary>
    /// <param name="stopTime">Optional param telling if we must stop the time or just signal the game as paused</param>
    /// <param name="stopMusic">Optional param telling the level manager whether to stop the music</param>
    public void PauseGame(bool stopTime = true, bool stopMusic = true)
    {
        m_isPaused = true;
        // With stopTime false only the flag is set: Update stops driving the level, but
        // Time.deltaTime keeps running for everything else.
        if (stopTime)
        {
            Time.timeScale = 0; //stop time
        }

		// The cast yields null when the instance is not an RESoundMixingManager, and the sound
		// notification is then skipped.
		RESoundMixingManager soundManager = Singleton<SoundMixingManager>.Instance as RESoundMixingManager;
		if (soundManager != null)
		{
            soundManager.OnGamePaused();
		}

        if (m_inGameManager != null)
        {
            m_inGameManager.OnPause(stopMusic);
        }
    }
	
	/// <summary>Unpause the game</summary>
    public void UnPauseGame()
    {
        m_isPaused = false;
        // Time is always restored to 1 here, including after StopTime or a pause that left time
        // running.
        Time.timeScale = 1;

        if (m_inGameManager != null)
        {
            m_inGameManager.OnResume();
        }
    }

    /// <summary>Stops game time</summary>
    public void StopTime()
    {
        Time.timeScale = 0;
    }

    /// <summary>Resumes game time</summary>
    public void ResumeTime()
    {
        Time.timeScale = 1;
    }

	
	/// <summary>Try restart the game to play a new match</summary>
	/// <returns>Returns false if we can't restart now</returns>
    public bool RequestGameRestart()
	{
        // Restarting during a scene load is refused and the caller is told so through the false
        // result.
        if (Singleton<REScenesManager>.Instance.IsLoading)
        {
            return false;
        }
        
        UnPauseGame();
        m_inGameManager.RestartGameLevel();
        return true;
	}

    /// <summary>Gets game start time (when the game was open)</summary>
    /// <returns>Time the game was open</returns>
    public float GetStartTime()
    {
        return m_startTime;
    }
}
