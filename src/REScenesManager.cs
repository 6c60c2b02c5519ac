/*
 * Switches between the splash, menu and game scenes by build index, one load at a time.
 * LoadGameScene and LoadMenuScene set m_isLoading and run coroutines, and OnLevelWasLoaded clears
 * the flag again. Before switching, the routines ask REResourcesManager to preload the scene's
 * audio and can wait up to m_maxLoadTime for it. Menu loads end by asking REMenuManager to show a
 * starting panel.
 */
using UnityEngine;
using System.Collections;

public class REScenesManager : Singleton<REScenesManager>
{
	[SerializeField] private int m_splashScreenSceneIdx = 0;
	[SerializeField] private int m_menuSceneIdx = 1;
	[SerializeField] private int m_gameSceneIdx = 2;	
	[SerializeField] private bool m_waitForAsyncLoadEndGame = true;
	[SerializeField] private bool m_waitForAsyncLoadEndMenu = false;
	[SerializeField] private float m_maxLoadTime = 3.0f;
	/// <summary>
	/// True from a load request until the new level reports loaded; while set, further requests are
	/// refused.
	/// </summary>
	private bool m_isLoading = false;
	 
	
	void OnDestroy()
	{
		StopAllCoroutines();			
	}

	void Awake ()
	{
		if (s_instance == null)
		{
			s_instance = this;
		}
	}

	void OnLevelWasLoaded (int level)
	{
		m_isLoading = false;
	}

	public bool LoadGameScene()
	{
		if (m_isLoading)
		{
			return false;
		}

		m_isLoading = true;
		StartCoroutine(LoadGameSceneAsync());
		return true;
	}

	IEnumerator LoadGameSceneAsync()
	{		
		yield return null;

		REResourcesManager resourceManager = REResourcesManager.Instance;
		resourceManager.OnSceneLoading(m_gameSceneIdx);
		yield return null;

		if (m_waitForAsyncLoadEndGame)
		{
			float startTime = Time.time;
			// Polls every 0.2 s. With m_maxLoadTime at 3, the scene load starts after about 3 s at
			// most, even if clips are still missing.
			while (!resourceManager.AreAllAudioClipsLoaded(m_gameSceneIdx) && Time.time - startTime < m_maxLoadTime )
			{
				yield return new WaitForSeconds(0.2f);	
			}		
		}

		AsyncOperation loadingOperation = Application.LoadLevelAsync(m_gameSceneIdx);	
		yield return loadingOperation;	
	}

	public bool IsGameScene(int level)
	{
		return m_gameSceneIdx == level;	
	}

	public IEnumerator LoadMenuFromSplashScreenRoutine()
	{
		m_isLoading = true;

		yield return null;
		AsyncOperation loadingOperation = Application.LoadLevelAsync(m_menuSceneIdx);	
		// Activation is held off while audio preloads. Unity's progress stops at 0.9 until
		// activation is allowed, which is what the loop below waits for.
		loadingOperation.allowSceneActivation = false;

		REResourcesManager resourceManager = REResourcesManager.Instance;
		resourceManager.OnSceneLoading(m_menuSceneIdx);
		yield return null;
		
		if (m_waitForAsyncLoadEndMenu)
		{
			float startTime = Time.time;
			while (!resourceManager.AreAllAudioClipsLoaded(m_menuSceneIdx) && Time.time - startTime < m_maxLoadTime )
			{
				yield return new WaitForSeconds(0.2f);	
			}		
		}

		while(loadingOperation.progress < 0.9f)
		{
			yield return null;	
		}
		loadingOperation.allowSceneActivation = true;

		yield return loadingOperation;	
		
		REMenuManager.Instance.TryDisplayPanelOnSceneLoaded(0);
		m_isLoading = false;
	}

	/// <summary>
	/// forceLoading bypasses the in-progress guard. The tutorial manager, if present, is told the
	/// game ended before the menu load starts.
	/// </summary>
	public bool LoadMenuScene(int startingPanel, bool forceLoading = false)
	{
		if (!forceLoading && m_isLoading)
		{
			return false;
		}

		RETutorialManager tutorialManager = RETutorialManager.Instance;
		if (tutorialManager != null)
		{
			tutorialManager.OnGameEnd();
		}

		m_isLoading = true;
		StartCoroutine(LoadMenuSceneAsync(startingPanel));
		return true;
	}

	IEnumerator LoadMenuSceneAsync(int startingPanel)
	{		
		yield return null;

		AsyncOperation loadingOperation = Application.LoadLevelAsync(m_menuSceneIdx);	
		loadingOperation.allowSceneActivation = false;
		loadingOperation.allowSceneActivation = true;
		yield return loadingOperation;
		
		REMenuManager.Instance.TryDisplayPanelOnSceneLoaded(startingPanel);
	}
	
	public bool IsMenuScene(int level)
	{
		return m_menuSceneIdx == level;	
	}
	
	public int MenuSceneIdx
	{
		get 
		{ 
			return m_menuSceneIdx; 
		}	
	}
	
	public int GameSceneIdx
	{
		get 
		{ 
			return m_gameSceneIdx;
		}	
	}

	public bool IsLoading
	{
		get 
		{
			return m_isLoading; 
		}	
	}
	
	public int SplashScreenSceneIdx
	{
		get 
		{
			return m_splashScreenSceneIdx; 
		}	
	}
}
