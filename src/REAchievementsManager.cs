using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Keeps per-family mission progress in PlayerPrefs, where a family's saved value is the index of
/// its last validated item and -1 means none.
/// </summary>
public class REAchievementsManager : Singleton<REAchievementsManager> {
	public const int NO_MISSIONS_VALIDATED = -1;

	// Single family container.
	[SerializeField] protected REAchievementsFamiliesContainer m_achievementsFamiliesContainer;
	
	// We don't want to load each check.
	private bool m_wasInit;
	
	// Total achievements count.
	protected int m_achievementsCnt;
	
	// Popup displayed on unlock.
	[SerializeField] [Header("Popup")] protected GameObject m_popupPrefab;
	protected REAchievementPopup m_popupInstance;
	[SerializeField] protected bool m_dontDestroyPopupOnLoad = true;
	[SerializeField] protected float m_timeBetweenPopups = 5f;
	[SerializeField] protected int m_initialAchievementsQueueCapacity = 8;
	protected Queue<AchievementToDisplay> m_achievementsToDisplay;
	protected Coroutine m_checkPopupRoutine;

	// Daily rewards.
	[SerializeField] [Header("Daily rewards")] private int[] m_dailyRewards;

	// Caching how many missions are validated. -1 when not checked yet.
	[System.NonSerialized] protected int m_lastValidatedMissionsCnt = -1;

	// Async achievement validation checkup.
	private IEnumerator m_loadAsyncCoroutine = null;
	


	/// <summary>
	/// Unity calls this on destroy; the shared teardown lets subclasses reuse it from their own
	/// OnDestroy.
	/// </summary>
	private void OnDestroy() {
		OnDestroyCommon();
	}


	protected void OnDestroyCommon() {
		m_achievementsFamiliesContainer = null;
		m_popupPrefab = null;
		m_popupInstance = null;

		if (m_achievementsToDisplay != null) {
			m_achievementsToDisplay.Clear();
			m_achievementsToDisplay = null;
		}

		m_checkPopupRoutine = null;
		m_loadAsyncCoroutine = null;
		// Stopping coroutines here ends the popup loop, which would otherwise dereference the
		// queue nulled just above.
		StopAllCoroutines();
	}

	/// <summary>
	/// Init runs before the async load so families already carry their indexes and unchecked flags
	/// when the coroutine reads them.
	/// </summary>
	private void Awake() {
		Init();

		// Async check the achievement validation status.
		m_loadAsyncCoroutine = CheckAchievementValidationStatusAsync();
		StartCoroutine(m_loadAsyncCoroutine);
	}

	public void Init() {
		if (s_instance == null) {
			s_instance = this;
		}

		// Once
		if(!m_wasInit) {
			m_wasInit = true;

			// Init family test data and get achievement count.
			REAchievementsFamiliesContainer.AchievementItemFamily[] families = AchievementItemsFamilies;

			int familiesCnt = families.Length;
			for (int i = 0; i < familiesCnt; i++) {
				// Set index in family for each achievement.
				for (int j = families[i].itemsInFamily.Length-1; j > -1; j--) {
					families[i].itemsInFamily[j].m_familyIdx = i;
					families[i].itemsInFamily[j].m_idxInFamily = j;

					m_achievementsCnt++;
				}

				// Forces the next status check to reread PlayerPrefs for every family.
				families[i].m_wasValidationChecked = false;
			}
		}
	}


	private void ResetAllMissions() {
		REAchievementsFamiliesContainer.AchievementItemFamily[] families = AchievementItemsFamilies;
		
		int familiesCnt = families.Length;
		for (int i = 0; i < familiesCnt; i ++) {
			// -1 is the same value GetInt falls back to, so a reset family reads as having nothing
			// validated.
			PlayerPrefs.SetInt(families[i].saveKey, NO_MISSIONS_VALIDATED);
		}

		PlayerPrefs.Save();
	}


	private void ResetMission(int familyId) {
		REAchievementsFamiliesContainer.AchievementItemFamily[] families = AchievementItemsFamilies;
		
		int familiesCnt = families.Length;
		for (int i = 0; i < familiesCnt; i ++) {
			if(families[i].familyId == familyId) {
				PlayerPrefs.SetInt(families[i].saveKey, NO_MISSIONS_VALIDATED);
				// Only the first family with a matching id is reset.
				break;
			}
		}

		PlayerPrefs.Save();
	}

	
	/// <summary>
	/// Checks the achievement validation status. Non async. should use only when the async is too slow
	/// </summary>
	public virtual void CheckAchievementValidationStatus() {
		// Stop async call if needed.
		if(m_loadAsyncCoroutine != null) {
			// Stopped first so the coroutine cannot later overwrite the count built here.
			StopCoroutine(m_loadAsyncCoroutine);
			m_loadAsyncCoroutine = null;
		}

		// Get achievement families.
		REAchievementsFamiliesContainer.AchievementItemFamily[] achievementItemsFamilies = AchievementItemsFamilies;
		int familiesCnt = achievementItemsFamilies.Length;
		int cnt = 0;

		for (int i = 0; i < familiesCnt ; i ++) {
			if(!achievementItemsFamilies[i].m_wasValidationChecked) {
				int familyValidationStatus = PlayerPrefs.GetInt(achievementItemsFamilies[i].saveKey, NO_MISSIONS_VALIDATED);
				
				// Save...
				achievementItemsFamilies[i].m_lastLevelValidated = familyValidationStatus;
				achievementItemsFamilies[i].m_wasValidationChecked = true;

				// Missions validated...
				cnt += achievementItemsFamilies[i].m_lastLevelValidated+1;
			}
		}


		// Families already checked are in the cached count (-1 when none is), so only the ones
		// read here are added to it.
		m_lastValidatedMissionsCnt = Mathf.Max(m_lastValidatedMissionsCnt, 0) + cnt;
	}


	private IEnumerator CheckAchievementValidationStatusAsync() {
		// Get achievement families.
		REAchievementsFamiliesContainer.AchievementItemFamily[] achievementItemsFamilies = AchievementItemsFamilies;
		int familiesCnt = achievementItemsFamilies.Length;

		// Resetting to 0 also clears the -1 "not checked yet" marker while families are still
		// loading.
		m_lastValidatedMissionsCnt = 0;
		
		for(int i = 0; i < familiesCnt; i ++) {
			if(!achievementItemsFamilies[i].m_wasValidationChecked) {
				int familyValidationStatus = PlayerPrefs.GetInt(achievementItemsFamilies[i].saveKey, NO_MISSIONS_VALIDATED);
				
				// Save...
				achievementItemsFamilies[i].m_lastLevelValidated = familyValidationStatus;
				achievementItemsFamilies[i].m_wasValidationChecked = true;

				// Missions validated...
				m_lastValidatedMissionsCnt += achievementItemsFamilies[i].m_lastLevelValidated+1;
				// Yields one frame per unread family to spread PlayerPrefs reads over frames.
				yield return null;
			}
		}
	}


	public int GetItemFamilyValidationStatus(int familyIdx) {
		// Reads the saved status lazily once per family, then serves the cached value.
		if(!m_achievementsFamiliesContainer.m_achievementItemsFamilies[familyIdx].m_wasValidationChecked) {
			int familyValidationStatus = PlayerPrefs.GetInt(m_achievementsFamiliesContainer.m_achievementItemsFamilies[familyIdx].saveKey, NO_MISSIONS_VALIDATED);

			m_achievementsFamiliesContainer.m_achievementItemsFamilies[familyIdx].m_lastLevelValidated = familyValidationStatus;
			m_achievementsFamiliesContainer.m_achievementItemsFamilies[familyIdx].m_wasValidationChecked = true;
			// Counted here, since the other checks skip a family already read.
			m_lastValidatedMissionsCnt = Mathf.Max(m_lastValidatedMissionsCnt, 0) + familyValidationStatus + 1;

			return familyValidationStatus;
		}

		return m_achievementsFamiliesContainer.m_achievementItemsFamilies[familyIdx].m_lastLevelValidated;
	}


	/// <summary>
	/// Tries to validates missions. MAIN CORE METHOD. Must be called carefully...
	/// Called when a stat is updated (e.g. after a game or when purchase is made).
	/// </summary>
	public void TryValidateMissions() {
		// Check validation status.
		CheckAchievementValidationStatus();
		// Zeroed because the loop below rebuilds the total from every family, not only from newly
		// checked ones.
		m_lastValidatedMissionsCnt = 0;

		UnityCustom.Social.SocialNetworksManager socialNetworksManager = UnityCustom.Social.SocialNetworksManager.Instance;
		bool isUsingGooglePlayServices = socialNetworksManager.IsUsingGooglePlayServices();

		// Init stats manager (should be init).
		REStatsManager statsManager = REStatsManager.Instance;
		
		if(!statsManager.IsInit) {
			statsManager.Init();
		}

		// Games cnt sent with the analytics event.
		int gamesCnt = statsManager.GetGamesCnt();

		// We want to send 1 global signal, that means, new rewards and missions validated cnt.
		// By the way, a popup will appear for each mission.
		int newRewards = 0;
		int newMissionsValidatedCnt = 0;

		// Loop in all families.
		REAchievementsFamiliesContainer.AchievementItemFamily[] achievementItemsFamilies = AchievementItemsFamilies;
		// Families are walked from last to first; popup order follows this order.
		for (int i = achievementItemsFamilies.Length-1; i > -1 ; i--) {
			REAchievementsFamiliesContainer.AchievementItemFamily family = achievementItemsFamilies[i];

			// Don't run if no stat is linked, but still count its validated missions.
			if(family.m_statsLinkedId < 0) {
				m_lastValidatedMissionsCnt += family.m_lastLevelValidated + 1;
				continue;
			}

			// Get achievement data.
			int familyValidationStatus = family.m_lastLevelValidated;
			int itemsCntInFamily = family.itemsInFamily.Length;

			// Get linked stat value.
			int statValue = statsManager.GetStatsValue(family.m_statsLinkedId);

			// Get new validation made.
			int newFamilyValidationStatus = familyValidationStatus;

			// Loop in each remaining item of the family.
			for (int j = familyValidationStatus+1; j < itemsCntInFamily; j ++) {
				// Items are not assumed sorted by value; the highest passing index wins, and every
				// passing item counts a reward.
				if(statValue >= family.itemsInFamily[j].ValidationValue) {
					// Mission completed, grant reward to player cache.
					newRewards += family.itemsInFamily[j].Reward;
					
					// Save new validation status.
					newFamilyValidationStatus = j;
					
					// New mission validated!
					newMissionsValidatedCnt ++;
				}
			}

			// Test status changed.
			if(newFamilyValidationStatus != familyValidationStatus) {
				// Save.
				SaveAchievementValidationStatus(family, newFamilyValidationStatus);
				
				// Display achievement popups.
				for (int j = familyValidationStatus; j < newFamilyValidationStatus; j ++) {
					// Only items whose threshold was met, as items are not assumed sorted.
					if(statValue < family.itemsInFamily[j+1].ValidationValue) continue;

					RequestPopupDisplay(family, j+1);

					// Send GPS achievement unlock signal.
					if(isUsingGooglePlayServices) {
						TrySendGoogleAchievementUnlocked(family.itemsInFamily[j+1]);
					}

					// The event label is the family name followed by the item index.
					UnityCustom.Analytics.AnalyticsManager.Instance.SendEvent("Achievement completed", family.familyName + (j+1), "", gamesCnt);
				}
			}

			// Cache number of missions validated.
			m_lastValidatedMissionsCnt += achievementItemsFamilies[i].m_lastLevelValidated + 1;
		}
		
		// Don't run if no new missions have been validated.
		if(newMissionsValidatedCnt != 0) {
			// Subclasses receive the summed rewards once per call rather than per mission.
			OnNewMissionsValidated(newRewards, newMissionsValidatedCnt);
		}
	}

	
	public int GetStatsValue(REAchievementItem achievementItem) {
		REStatsManager statsManager = REStatsManager.Instance;
		REAchievementsFamiliesContainer.AchievementItemFamily family = AchievementItemsFamilies[achievementItem.m_familyIdx];
		
		return statsManager.GetStatsValue(family.m_statsLinkedId);
	}


	/// <summary>
	/// Saves the achievement validation status.
	/// </summary>
	/// <param name="achievementItemFamily">Achievement item family.</param>
	/// <param name="newValidationStatus">New validation status.</param>
	protected void SaveAchievementValidationStatus(REAchievementsFamiliesContainer.AchievementItemFamily achievementItemFamily, int newValidationStatus) {
		// This does not flush to disk; OnNewMissionsValidated calls PlayerPrefs.Save after the
		// whole pass.
		PlayerPrefs.SetInt(achievementItemFamily.saveKey, newValidationStatus);
		achievementItemFamily.m_lastLevelValidated = newValidationStatus;
	}


	/// <summary>
	/// Tries to send the google achievement unlocked.
	/// </summary>
	/// <param name="achievementItem">Achievement item.</param>
	public void TrySendGoogleAchievementUnlocked(REAchievementItem achievementItem) {
		// Items without an online id are skipped quietly.
		if(!string.IsNullOrEmpty(achievementItem.m_googleAchievementId)) {
			UnityCustom.Social.SocialNetworksManager.Instance.SendGoogleAchievementUnlocked(achievementItem.m_googleAchievementId, null);
		}
	}

	
	/// <summary>
	/// Used by connection service when user connects, we send all the achievements...
	/// </summary>
	public void SendAllGoogleAchievements() {
		REAchievementsFamiliesContainer.AchievementItemFamily[] achievementItemsFamilies = AchievementItemsFamilies;
		
		for (int i = achievementItemsFamilies.Length-1; i > -1 ; i--) {
			if(achievementItemsFamilies[i].m_lastLevelValidated > NO_MISSIONS_VALIDATED) {
				// Resends every item up to the saved index, including ones reported before.
				for(int j = 0; j <= achievementItemsFamilies[i].m_lastLevelValidated; j ++) {
					TrySendGoogleAchievementUnlocked(achievementItemsFamilies[i].itemsInFamily[j]);
				}
			}
		}
	}


	public REAchievementsFamiliesContainer.AchievementItemFamily[] AchievementItemsFamilies {
		get {
			return m_achievementsFamiliesContainer.m_achievementItemsFamilies;
		}
	}


	/// <summary>
	/// Base behaviour only flushes PlayerPrefs; overrides that add reward handling should keep the
	/// save.
	/// </summary>
	protected virtual void OnNewMissionsValidated(int newRewards, int newMissionsValidatedCnt) {
		PlayerPrefs.Save();
	}


	public int AchievementsCnt {
		get {
			return m_achievementsCnt;
		}
	}

	/// <summary>
	/// Requests the popup display.
	/// </summary>
	/// <param name="family">Achievement item family.</param>
	/// <param name="achievementIdx">Achievement idx.</param>
	public void RequestPopupDisplay(REAchievementsFamiliesContainer.AchievementItemFamily family, int achievementIdx) {
		// Init queue if needed.
		if(m_achievementsToDisplay == null) {
			// Created lazily because OnDestroyCommon nulls the queue.
			m_achievementsToDisplay = new Queue<AchievementToDisplay>(m_initialAchievementsQueueCapacity);
		}

		// Add achievement to the end of the queue.
		m_achievementsToDisplay.Enqueue(new AchievementToDisplay(family, achievementIdx));

		// Start coroutine if needed.
		if(m_checkPopupRoutine == null) {
			// One coroutine drains the queue; later requests only enqueue while it runs.
			m_checkPopupRoutine = StartCoroutine(CheckAchievementsToDisplay());
		}
	}


	public struct AchievementToDisplay {
		public REAchievementsFamiliesContainer.AchievementItemFamily family;
		public int idxInFamily;

		public AchievementToDisplay(REAchievementsFamiliesContainer.AchievementItemFamily family, int idxInFamily) {
			this.family = family;
			this.idxInFamily = idxInFamily;
		}
	}


	/// <summary>
	/// Async loop to display popups.
	/// </summary>
	/// <returns>The popup display queue.</returns>
	private IEnumerator CheckAchievementsToDisplay() {
		// Unscaled time keeps popups on schedule while the game is paused or time scale changes.
		while(m_achievementsToDisplay.Count != 0) {
			// Set current time.
			float startingTime = Time.unscaledTime;

			// Get next applicable achievement.
			AchievementToDisplay achievementToDisplay = m_achievementsToDisplay.Dequeue();

			// Display singleton instance with current achievement.
			DisplayPopup(achievementToDisplay.family, achievementToDisplay.idxInFamily);

			while(Time.unscaledTime - startingTime < m_timeBetweenPopups) {
				yield return null;
			}

			// Hide instance.
			m_popupInstance.Hide(0);
		}

		// Queue is empty, clear coroutine.
		m_checkPopupRoutine = null;
	}


	/// <summary>
	/// Displays the popup.
	/// </summary>
	/// <param name="family">Family.</param>
	/// <param name="achievementIdx">Achievement idx.</param>
	private void DisplayPopup(REAchievementsFamiliesContainer.AchievementItemFamily family, int achievementIdx) {
		// Instantiate popup if needed.
		if(m_popupInstance == null) {
			// One popup instance is reused for every achievement.
			m_popupInstance = Instantiate(m_popupPrefab).GetComponent<REAchievementPopup>();
			m_popupInstance.Init();

			// Set popup to don't destroy if needed.
			if(m_dontDestroyPopupOnLoad) {
				DontDestroyOnLoad(m_popupInstance.gameObject);
			}
		}

		// Call display.
		m_popupInstance.Display(family, achievementIdx);
	}


	public int GetCompletedAchievementsCnt() {
		// A negative value means no status check has run yet.
		if(m_lastValidatedMissionsCnt < 0) {
			CheckAchievementValidationStatus();
		}

		return m_lastValidatedMissionsCnt;
	}


	public void ReadSaves(StringBuilder savesStringBuilder) {
		// Get achievement families.
		REAchievementsFamiliesContainer.AchievementItemFamily[] achievementItemsFamilies = AchievementItemsFamilies;
		int familiesCnt = achievementItemsFamilies.Length;
		
		savesStringBuilder.Append("<!Achvmt>\n");

		for (int i = 0; i < familiesCnt; i ++) {
			// Format is a header line, then a key line and a value line per family, then a closing
			// tag.
			savesStringBuilder.Append(achievementItemsFamilies[i].saveKey).Append('\n').Append(PlayerPrefs.GetInt(achievementItemsFamilies[i].saveKey, NO_MISSIONS_VALIDATED)).Append('\n');
		}

		savesStringBuilder.Append("</Achvmt>\n");
	}
	

	/// <summary>
	/// Expects the ReadSaves layout: element 0 is the header and pairs start at 1, so at least
	/// header plus one pair is needed.
	/// </summary>
	public void WriteSaves(string[] saves) {
		int cnt = saves.Length;
		if (cnt < 3) return;
		
		// Get achievement families.
		REAchievementsFamiliesContainer.AchievementItemFamily[] achievementItemsFamilies = AchievementItemsFamilies;

		int familyIdx = 0;

		int validationStatus;
		
		// Pairs are matched to families by position, not by key, so the save must list families in
		// container order.
		for (int i = 1; i < cnt-1; i += 2) {
			if(int.TryParse(saves[i+1], out validationStatus)) {
				PlayerPrefs.SetInt(saves[i], validationStatus);

				// A pair past the current families (one since removed) is only stored.
				if(familyIdx < achievementItemsFamilies.Length) {
					achievementItemsFamilies[familyIdx].m_lastLevelValidated = validationStatus;
					achievementItemsFamilies[familyIdx].m_wasValidationChecked = true;
				}
			}

			familyIdx ++;
		}
	}


	/// <summary>
	/// Gets the daily reward.
	/// </summary>
	/// <returns>The daily reward.</returns>
	/// <param name="consecutiveRewards">Consecutive rewards.</param>
	public int GetDailyReward(int consecutiveRewards) {
		// Streaks past the last entry keep getting the final reward; with five entries, day 9
		// reads index 4.
		return m_dailyRewards[Mathf.Min(consecutiveRewards, m_dailyRewards.Length-1)];
	}

	/// <summary>
	/// Gets all the daily rewards.
	/// </summary>
	/// <returns>The daily rewards.</returns>
	public int[] GetDailyRewards() {
		return m_dailyRewards;
	}
}
