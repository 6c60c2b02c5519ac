/*
 * Daily-reward result popup. Init lays out a window of reward tiles centered on the current
 * streak, labels and values each tile, marks it validated, pending or locked, and plays a display
 * sound. Animation callbacks then advance the center tiles and, when the hide animation ends, call
 * the delegate given to Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RERewardsResultPopup : REPanel
{
    // Delegate
    public delegate void OnPopupHiddenDelegate();

    // Serialized
    [SerializeField]
    private string m_title = "Day ";

    [SerializeField]
    private REDailyRewardPart[] m_rewardParts;

    [SerializeField]
    private int m_displaySoundIdx = 3;

    // Private
    [NonSerialized]
    private OnPopupHiddenDelegate m_onHiddenDelegate = null;

    #region MonoBehaviour
    // --------------------------------------------
    // MonoBehaviour
    // --------------------------------------------
    private void OnDestroy()
    {
        if (m_rewardParts != null)
        {
            Array.Clear(m_rewardParts, 0, m_rewardParts.Length);
            m_rewardParts = null;
        }

        m_onHiddenDelegate = null;
    }

    /// <summary>
    /// Tile i shows reward index consecutiveRewards - half + i. Example: 5 tiles, streak 3 and 4
    /// rewards give indices 1 to 5, shown as "Day 2" and "Day 3" validated, "Day 4" pending, then
    /// two "Day 4+" tiles locked at the last reward's amount. With streak 0, the first two tiles
    /// are hidden. An empty rewards array fails on the first visible tile.
    /// </summary>
    public void Init(int consecutiveRewards, int[] rewards, OnPopupHiddenDelegate onPopupHiddenDelegate)      
    {
        base.Init();

        m_onHiddenDelegate = onPopupHiddenDelegate;

        int size = m_rewardParts.Length;
        int rewardsSize = rewards.Length;
        int half = size / 2;
        for (int i = 0; i < size; ++i)
        {
            int rewardIdx = consecutiveRewards - half + i;
            if (rewardIdx < 0)
            {
                m_rewardParts[i].gameObject.SetActive(false);
                continue;
            }
            else
            {
                m_rewardParts[i].gameObject.SetActive(true);
            }

            int amount;
            if (rewardIdx > (rewardsSize - 1))
            {
                m_rewardParts[i].SetTileText(m_title + rewardsSize + "+");
                amount = rewards[rewardsSize - 1];
            }
            else
            {
                m_rewardParts[i].SetTileText(m_title + (rewardIdx + 1));
                amount = rewards[rewardIdx];
            }

            REDailyRewardPart.ValidationStatus status = REDailyRewardPart.ValidationStatus.LOCKED; 
            if (rewardIdx < consecutiveRewards)
            {
                status = REDailyRewardPart.ValidationStatus.VALIDATED;
            }
            else if (rewardIdx == consecutiveRewards)
            {
                status = REDailyRewardPart.ValidationStatus.PENDING;
            }
            m_rewardParts[i].Init((int)status, amount);
        }

        REUISoundsManager uiSoundsManager = REUISoundsManager.Instance;
        if (uiSoundsManager != null)
        {
            uiSoundsManager.PlaySound(m_displaySoundIdx, true);
        }
    }
    #endregion MonoBehaviour

    #region Callbacks methods
    // --------------------------------------------
    // Callbacks methods
    // --------------------------------------------
    public void OnDisplayAnimationEnd()
    {
        // The middle tile holds the streak's own day, which Init left pending; here it becomes
        // validated and the next tile pending. This needs at least two tiles.
        int half = m_rewardParts.Length / 2;
        m_rewardParts[half].SetState((int)REDailyRewardPart.ValidationStatus.VALIDATED);
        m_rewardParts[half + 1].SetState((int)REDailyRewardPart.ValidationStatus.PENDING);
    }
    
    public void OnHideClick()
    {
        var uiSoundsManager = REUISoundsManager.Instance;
        if (uiSoundsManager != null)
        {
	        REUISoundsManager.Instance.PlayClickOkSound();
        }
        Hide();
    }
    
    /// <summary>
    /// Disables the animator and zeroes alpha through OnAnimationEnd before calling the delegate.
    /// </summary>
    public void OnHideAnimEnd()
    {
        m_animator.enabled = false;
        OnAnimationEnd();

        if (m_onHiddenDelegate != null)
        {
            m_onHiddenDelegate();
        }
    }
    #endregion Callbacks methods
}
