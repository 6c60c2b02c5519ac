using UnityEngine;

/// <summary>
/// AR achievements manager. Class managing achievement elements (visuals, medals, ...)
/// </summary>
public class ARAchievementsManager : REAchievementsManager
{
	// Store stats id to update
    [SerializeField]
    [Header("Stats Id to update")]
    int m_missionsRewardId = 3;
    /// <summary>
    /// These ids must match the stats that count mission rewards and completed missions.
    /// </summary>
    [SerializeField]
    int m_missionsCompletedId = 4;
	
	/// <summary>
	/// Raises the new missions validated event. Thios method is used to add reward and stats updating when new missions are validated
	/// </summary>
	/// <param name="newRewards">New rewards.</param>
	/// <param name="newMissionsValidatedCnt">New missions validated cnt.</param>
	protected override void OnNewMissionsValidated(int newRewards, int newMissionsValidatedCnt)
    {
        // super method
        base.OnNewMissionsValidated(newRewards, newMissionsValidatedCnt);

		// Add the new rewards
        (Singleton<REPlayerSettingsManager>.Instance as ARPlayerSettingsManager).AddMoney(newRewards);

        // Update the corresponding stats
        REStatsManager statsMgr = Singleton<REStatsManager>.Instance;
        // Adds to the running totals; CheckAchievementValidationStatus later overwrites both with
        // values recomputed from scratch.
        statsMgr.AddStatsValue(m_missionsRewardId, newRewards);
        statsMgr.AddStatsValue(m_missionsCompletedId, newMissionsValidatedCnt);

        // Used to change achievements badge that is displayed on main panel (if the player see it obviously)
        ARMenuManager menuMgr = Singleton<REMenuManager>.Instance as ARMenuManager;
        // The menu manager can be missing or of another type, so the refresh is skipped then.
        if(menuMgr != null)
            menuMgr.TryRefreshAchiementsPanel();
    }

	/// <summary>
	/// Checks the achievement validation status.Same as OnNewMissionsValidated but called once when authentified and used to current missions statut
	/// </summary>
	public override void CheckAchievementValidationStatus()
    {
        // Base runs first so the families and m_lastValidatedMissionsCnt are current before the
        // totals are rebuilt.
        base.CheckAchievementValidationStatus();

        // Get the total amount of rewards (win when no refresh was made)
        int totalRewards = 0;
        REAchievementsFamiliesContainer.AchievementItemFamily[] families = AchievementItemsFamilies;
        for (int famIndex = 0, famMaxIndex = families.Length; famIndex < famMaxIndex; ++famIndex)
        {
            // The count includes the last validated level: if m_lastLevelValidated is 2, items 0,
            // 1 and 2 are summed; with -1 nothing is.
            int maxAchievementItemToCheck = families[famIndex].m_lastLevelValidated + 1;
            for (int achievementItemIndex = 0; achievementItemIndex < maxAchievementItemToCheck; ++achievementItemIndex)
                totalRewards += families[famIndex].itemsInFamily[achievementItemIndex].Reward;
        }

        // Update stat related to achiemvements
        REStatsManager statsMgr = Singleton<REStatsManager>.Instance;

        // Set rather than added, so calling this again gives the same stats instead of double
        // counting.
        statsMgr.SetStatsNewValue(m_missionsCompletedId, m_lastValidatedMissionsCnt);
        statsMgr.SetStatsNewValue(m_missionsRewardId, totalRewards);
    }
}
