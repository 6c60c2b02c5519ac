/*
 * Shows one day slot of the daily reward strip. Init stores the validation state, whitens the
 * background for a pending slot, switches the three toggle images to the state index, and writes
 * the reward amount. The ValidationStatus values are passed directly to ChangeState as toggle
 * indices.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using UnityCustom.Localization;

public class REDailyRewardPart : MonoBehaviour
{
	/// <summary>
	/// The numeric values 0, 1 and 2 are the state indices given to each CustomToggleImage, so
	/// their order must match the toggles' states.
	/// </summary>
	public enum ValidationStatus
	{
		LOCKED = 0,
		PENDING,
		VALIDATED,
	}

	[System.NonSerialized] private int m_currentStateIdx = 0;

	[SerializeField] private Image m_background = null;
	[SerializeField] private Text m_dayText = null;
	[SerializeField] private CustomToggleImage m_rewardIcon = null;
	[SerializeField] private CustomToggleImage m_rewardState = null;
	[SerializeField] private CustomToggleImage m_rewardTextBackground = null;
	[SerializeField] private Text m_rewardText = null;

	private void OnDestroy()
	{
		m_background = null;
		m_dayText = null;
		m_rewardIcon = null;
		m_rewardState = null;
		m_rewardTextBackground = null;
		m_rewardText = null;
	}

	public void Init(int currentState, int reward)
	{
		m_currentStateIdx = currentState;

		// Background color
		if (m_currentStateIdx == (int)REDailyRewardPart.ValidationStatus.PENDING)
		{
			// Only a pending slot is whitened here; other states keep whatever background colour
			// they had.
			m_background.color = Color.white;
		}

		SetState(m_currentStateIdx);

		SetRewardText(reward);
	}

	/// <summary>
	/// Used by the panel to highlight the last slot once every slot is validated.
	/// </summary>
	public void SetAsCurrentReward()
	{
		m_background.color = Color.white;
	}

	public void SetState(int state)
	{
		m_rewardIcon.ChangeState(state);
		m_rewardState.ChangeState(state);
		m_rewardTextBackground.ChangeState(state);
	}

	public void SetRewardText(int reward)
	{
		// For example, a reward of 50 is shown as "50 t".
		m_rewardText.text = reward.ToString() + " t";
	}

	internal void SetTileText(string title)
	{
		m_dayText.text = title;
	}
}
