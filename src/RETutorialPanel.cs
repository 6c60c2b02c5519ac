/*
 * Shows one in-game tip. Display stores the content, the panel info and the trigger info. When the
 * panel appears, the content is attached and the title is set. When it hides, the trigger is
 * reported as completed to the in-game tutorial manager. Resume hides the content and the panel
 * and, if the toggle was set, completes all tips.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCustom.Localization;

public class RETutorialPanel : REPanel
{
    [SerializeField]
    private LocalizedUIText m_titleText;
    [SerializeField]
    private Transform m_contentParentTransform;

    private RETutorialPanelContent m_currentContent;

    private RETutorialPanelInfo m_lastPanelInfo;
    private RETutorialTriggerInfo m_tutoTriggerInfo;

    private bool m_dontShowNextTutorials;

    private void OnDestroy()
    {
        m_titleText = null;
        m_contentParentTransform = null;
        m_currentContent = null;
        m_lastPanelInfo = null;
    }

    public void Display(RETutorialPanelInfo tutorialInfo, RETutorialPanelContent content, RETutorialTriggerInfo tutorialTriggerInfo)
    {
        m_currentContent = content;
        // A null trigger info means nothing is reported when the panel hides.
        m_tutoTriggerInfo = tutorialTriggerInfo;
        m_lastPanelInfo = tutorialInfo;

        Display((int)DisplayTypes.CenterScaleIn);
    }

    protected override void OnDisplay(int displayType)
    {
        base.OnDisplay(displayType);
        m_currentContent.OnDisplay(m_contentParentTransform);
        m_titleText.RefreshText(m_lastPanelInfo.m_titleId);
    }

    protected override void OnHide(int hideType, bool hideAtStart = false)
    {
        base.OnHide(hideType, hideAtStart);
        if(m_tutoTriggerInfo != null)
        {
            RETutorialManager.Instance.OnTutorialCompleted(m_tutoTriggerInfo);
            // Cleared after reporting so a second hide does not report again.
            m_tutoTriggerInfo = null;
        }
    }

    public void OnResumeClicked()
    {
        REUISoundsManager.Instance.PlayClickOkSound();
        m_currentContent.OnHide();
        Singleton<REIInGameUIManager>.Instance.HideTutorialPanel();

        if(m_dontShowNextTutorials)
        {
            RETutorialManager.Instance.CompleteAllTutorials();
        }
    }

    public void ShowTutorialValueChanged(bool value)
    {
        REUISoundsManager.Instance.PlayClickOkSound();
        // Read only when Resume is clicked, so the toggle's last state before resuming is what
        // counts.
        m_dontShowNextTutorials = value;
    }
}
