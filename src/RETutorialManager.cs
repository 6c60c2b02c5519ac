/*
 * In-game tips, handled by a scene singleton. It queues tip triggers that are not yet completed.
 * While the queue is not empty, a coroutine checks at each interval whether play has reached a
 * queued trigger's spawn position. A reached trigger is removed from the queue, and its panel is
 * built from the resources manager and shown by the in-game UI manager. Each RETutorialTriggerInfo
 * carries its own spawn position and cached completion flag, which the panel that shows it reports
 * through OnTutorialCompleted. OnGameEnd empties the queue, stops the coroutine and clears the
 * completion cache.
 */
using UnityEngine;

public class RETutorialManager : REITutorialManager
{
	protected static RETutorialManager s_instance;
	public static RETutorialManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = (RETutorialManager)FindObjectOfType(typeof(RETutorialManager));
			}
			return s_instance;
		}
		set
		{
			s_instance = value;
		}
	}

	[SerializeField]
	[Header("Pending Tutorials")]
	private int m_maxPendingTutorials = 20;
	[SerializeField]
	private float m_checkTimeInterval = 0.1f;
	private FixedSizeArray<RETutorialTriggerInfo> m_pendingTutorials;
	private WaitForSeconds m_updateTimer;
	private System.Collections.IEnumerator m_updateRoutine;

	private void Awake()
	{
		if (s_instance==null)
		{
			s_instance=this;
		}
	}

	private void OnDestroy()
	{
		if (m_updateRoutine != null)
		{
			StopAllCoroutines();
			m_updateRoutine = null;
		}

		if (m_pendingTutorials!=null)
		{
			m_pendingTutorials.Clear();
			m_pendingTutorials = null;
		}
		m_updateTimer = null;
		OnDestroyCommon();
	}

	public void DisplayIngameTutorial(RETutorialTriggerInfo tutorialInfo, float triggerX, bool isInGame = true)
	{
		// Spawn position is the trigger position plus the info's offset: a trigger at 100 with an
		// offset of 15 fires once the current X reaches 115.
		tutorialInfo.spawnX = triggerX + tutorialInfo.spawnOffset;
		tutorialInfo.isPending = true;

		// A completion is cached on the info itself; until then it is read again (PlayerPrefs once
		// per ID), so a skip of all tips reaches infos checked before it.
		if (!tutorialInfo.wasPlayerPrefsChecked || !tutorialInfo.wasCompleted)
		{
			tutorialInfo.wasCompleted = Instance.WasTutorialCompleted(tutorialInfo.tutorialID);
			tutorialInfo.wasPlayerPrefsChecked = true;
		}

		if (tutorialInfo.wasCompleted)
		{
			return;
		}

		if (m_pendingTutorials==null)
		{
			m_pendingTutorials = new FixedSizeArray<RETutorialTriggerInfo>(m_maxPendingTutorials);
		}

		// An ID that is already queued is not added a second time; the earlier queued info is
		// kept.
		int count = m_pendingTutorials.Count;
		bool wasFound = false;
		for (int i = 0; i < count; i++)
		{
			if (m_pendingTutorials[i].tutorialID == tutorialInfo.tutorialID)
			{
				wasFound = true;
				break;
			}
		}

		if (!wasFound)
		{
			m_pendingTutorials.Add(tutorialInfo);
		}

		// With isInGame false the tip is only queued; the coroutine starts on a later call with
		// isInGame set, if it is not already running.
		if (m_updateRoutine==null && isInGame)
		{
			m_updateRoutine = CheckInGamePendingTutorials();
			StartCoroutine(m_updateRoutine);
		}
	}

	public void OnGameEnd()
	{
		if (m_pendingTutorials!=null)
		{
			m_pendingTutorials.Clear();
		}
		if (m_updateRoutine != null)
		{
			StopAllCoroutines();
			m_updateRoutine = null;
		}
		if (m_tutorialsAchievementStatus!=null)
		{
			m_tutorialsAchievementStatus.Clear();
		}
	}

	private System.Collections.IEnumerator CheckInGamePendingTutorials()
	{
		if (m_updateTimer==null)
		{
			m_updateTimer = new WaitForSeconds(m_checkTimeInterval);
		}

		REIInGameManager ingameManager = Singleton<REIInGameManager>.Instance;
		// Once the queue is empty the loop ends and the routine field is cleared, so the next
		// queued tip starts a new coroutine.
		while(m_pendingTutorials.Count!=0)
		{
			float currentX = ingameManager.GetCurrentXForTutorials();
			// At most one tip launches per check, so two tips reached together show one interval
			// apart.
			for (int i = m_pendingTutorials.Count - 1; i>-1; --i)
			{
				if (currentX >= m_pendingTutorials[i].spawnX)
				{
					RETutorialTriggerInfo tutoTriggerInfo = m_pendingTutorials[i];
					// Swapping with the last element keeps removal cheap but does not preserve
					// queue order.
					m_pendingTutorials.SwapWithLast (i);
					m_pendingTutorials.RemoveLast ();
					LaunchInGameTutorial(tutoTriggerInfo);
					break;
				}
			}
			yield return m_updateTimer;
		}
		m_updateRoutine = null;
	}

	private void LaunchInGameTutorial(RETutorialTriggerInfo tutoTriggerInfo)
	{
		RETutorialPanelInfo panelInfo = Singleton<REResourcesManager>.Instance.m_tutorialContents.GetTutorialPanelInfo(tutoTriggerInfo.tutorialID);
		GameObject contentGo = Instantiate(panelInfo.m_content.gameObject);
		RETutorialPanelContent content = contentGo.GetComponent<RETutorialPanelContent>();
		Singleton<REIInGameUIManager>.Instance.DisplayTutorialPanel(panelInfo, content, tutoTriggerInfo);
	}

	public void OnTutorialCompleted(RETutorialTriggerInfo tutoTriggerInfo)
	{
		if (m_tutorialsAchievementStatus==null)
		{
			m_tutorialsAchievementStatus = new System.Collections.Generic.Dictionary<int, bool>(m_tutorialsCnt);
		}

		PlayerPrefs.SetInt(m_tutorialStatusMainKey + tutoTriggerInfo.tutorialID, 1);
		PlayerPrefs.Save();
		m_tutorialsAchievementStatus[tutoTriggerInfo.tutorialID] = true;
		// Marking the shared info lets later triggers of this info return early.
		tutoTriggerInfo.wasCompleted = true;
	}

	public override void CompleteAllTutorials()
	{
		base.CompleteAllTutorials();
		// The queue is emptied so that tips already queued do not pop up after the player chose to
		// skip them all; they are marked completed, as their triggers read PlayerPrefs only once.
		if(m_pendingTutorials != null)
		{
			for (int i = m_pendingTutorials.Count - 1; i > -1; --i)
			{
				m_pendingTutorials[i].wasCompleted = true;
			}
			m_pendingTutorials.Clear();
		}
	}

	public void ReadSaves(System.Text.StringBuilder savesStringBuilder)
	{
		ReadSaves("gameTuto", savesStringBuilder);
	}

	public void WriteSaves(string[] saves)
	{
		WriteSaves("gameTuto", saves);
	}
}
