/*
 * On display, builds the daily reward strip from the player's consecutive reward count. Each slot
 * gets a state and the reward amount for its day, then a display sound plays if a sound manager
 * exists. Close plays the click sound and hides the panel. Play asks the menu manager to start the
 * game and plays the click sound only when loading actually started.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class REDailyRewardPanel : REPanel
{
	[Header("UI")]
	[SerializeField] private REDailyRewardPart[] m_dailyRewardParts;

	// Sounds
	[SerializeField] private int m_displaySoundIdx = 3;

	private void OnDestroy()
	{
		OnDestroyCommon();

		// myParts
		if (m_dailyRewardParts != null)
		{
			Array.Clear(m_dailyRewardParts, 0, m_dailyRewardParts.Length);
			m_dailyRewardParts = null;
		}
	}

	protected override void OnDisplay(int displayType)
	{
		base.OnDisplay(displayType);

		REAchievementsManager am = REAchievementsManager.Instance;
		int consecutiveRewardsCnt = REPlayerSettingsManager.Instance.GetConsecutiveRewardsCnt();

		// For example, a count of 2 with 5 slots makes slots 0 and 1 VALIDATED, slot 2 PENDING,
		// and slots 3 and 4 LOCKED.
		for(int i = m_dailyRewardParts.Length-1; i>-1; i--)
		{
			int state = (int)REDailyRewardPart.ValidationStatus.LOCKED;
			if(consecutiveRewardsCnt == i)
			{
				state = (int)REDailyRewardPart.ValidationStatus.PENDING;
			}
			else if(i<consecutiveRewardsCnt)
			{
				state = (int)REDailyRewardPart.ValidationStatus.VALIDATED;
			}

			m_dailyRewardParts[i].Init(state, am.GetDailyReward(i));
		}

		// A count past the last slot, such as 7 with 5 slots, leaves every slot VALIDATED and none
		// PENDING, so the last slot is highlighted as the current reward.
		if(consecutiveRewardsCnt > m_dailyRewardParts.Length-1)
		{
			m_dailyRewardParts[m_dailyRewardParts.Length - 1].SetAsCurrentReward();
		}

		// SOUND
		REUISoundsManager soundsMgr = REUISoundsManager.Instance;
		if (soundsMgr != null)
		{
			soundsMgr.PlaySound(m_displaySoundIdx, true);
		}
	}

	/// <summary>
	/// Called when close button is clicked
	/// </summary>
	public void OnCloseClicked()
	{
		// SOUND
		REUISoundsManager soundsMgr = REUISoundsManager.Instance;
		if (soundsMgr != null)
		{
			soundsMgr.PlayClickOkSound();
		}

		Hide();
	}

	/// <summary>
	/// Called when play button is clicked
	/// </summary>
	public void OnPlayClicked()
	{
		// PlayGame returns false while a scene is already loading, in which case no sound plays.
		bool baseScenePlayed = REMenuManager.Instance.PlayGame();

		if (baseScenePlayed)
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}
}
