/*
 * Shows a reward popup: Display sets a localized title chosen by award type, writes the reward
 * amount, plays a sound and then shows the panel, while the OK button plays a click sound and
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCustom.Localization;

public class ARAwardPopup : REPanel
{
    public enum AwardType
    {
        ADS = 0,
        FACEBOOK_SCORE_SHARE = 1,
    }

    [SerializeField, Header("Ad UI")]
    private LocalizedUIText m_titleBarText;
    [SerializeField]
    private Text m_rewardText;
    [SerializeField, StringID]
    private int[] m_titleStringsIds;

    [SerializeField]
    private int m_uiSoundToPlayOnDisplay = 20300;

    void OnDestroy()
    {
        m_titleBarText = null;
        m_rewardText = null;
    }

    public void Display(int displayType, int reward, AwardType awardType)
    {
        // The AwardType values index m_titleStringsIds, so the array needs entries at indices 0
        // and 1.
        m_titleBarText.RefreshText(m_titleStringsIds[(int)awardType]);
        m_rewardText.text = "+" + reward + " t";
        REUISoundsManager.Instance.PlayUiSound(m_uiSoundToPlayOnDisplay);
        this.Display(displayType);
    }

    public void OnOkButtonClick()
    {
        REUISoundsManager.Instance.PlayClickOkSound();
        this.Hide(0);
    }
}
