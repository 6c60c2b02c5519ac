/*
 * Achievement popup built on REPanel. Display(family, index) records the family and the chosen
 * item, then runs the base show path. Its OnDisplay override also enables the animator and plays
 * the display sound, and OnHide disables the animator again. OnDestroy clears the base canvas
 * group through OnDestroyCommon and drops the serialized references.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCustom.Localization;

public class REAchievementPopup : REPanel
{
    #region Serialized

    [Header("Popup UI")]
    [SerializeField]
    protected LocalizedUIText m_titleText;

    [SerializeField]
    protected LocalizedUIText m_subtitleText;

    [SerializeField]
    [StringID]
    protected int m_levelStringID;

    [SerializeField]
    protected Image m_achievementIcon;

    [SerializeField]
    protected Text m_achievementIconSubText;

    [SerializeField]
    protected Outline m_achievementIconSubTextOutline;

    [SerializeField]
    protected Text m_rewardText;

    [SerializeField]
    protected AudioSource m_displayAudioSource;

    #endregion Serialized

    #region Private

    protected REAchievementsFamiliesContainer.AchievementItemFamily m_currentAchievementItemFamily;
    protected REAchievementItem m_currentAchievementItem;

    #endregion Private

    #region MonoBehaviour

    private void OnDestroy()
    {
        OnDestroyCommon();

        m_animator = null;
        m_titleText = null;
        m_subtitleText = null;
        m_achievementIcon = null;
        m_achievementIconSubText = null;
        m_achievementIconSubTextOutline = null;
        m_displayAudioSource = null;
        m_currentAchievementItem = null;
        m_rewardText = null;
    }

    #endregion MonoBehaviour

    #region Public methods

    /// <summary>
    /// The index must be valid for family.itemsInFamily. If the panel is already displayed, the
    /// stored item still changes, but the base Display skips OnDisplay, so no animation or sound
    /// replays.
    /// </summary>
    public void Display(REAchievementsFamiliesContainer.AchievementItemFamily family, int achievementIdx)
    {
        m_currentAchievementItemFamily = family;
        m_currentAchievementItem = family.itemsInFamily[achievementIdx];

        Display();
    }

    #endregion Public methods

    #region Show/Hide

    /// <summary>
    /// The animator is enabled here, before Display goes on to TryPlayDisplayAnim and sets the
    /// display trigger.
    /// </summary>
    protected override void OnDisplay(int displayType = 0)
    {
        base.OnDisplay(displayType);

        m_animator.enabled = true;

        m_displayAudioSource.Play();
    }

    protected override void OnHide(int hideType, bool hideAtStart = false)
    {
        base.OnHide(hideType, hideAtStart);

        m_animator.enabled = false;
    }

    #endregion Show/Hide
}
