/*
 * Abstract base for scrollable menu panels that adds a second pair of display and hide animator
 * triggers to the inherited pair. Init hashes the second trigger names once, and the TryPlay
 * overrides use their type argument to choose between the first and second trigger. Subclasses
 * supply the left and right arrow handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ARBaseMenuPanel : REPanel
{
    [SerializeField, Header("Base UI")]
    protected Text m_panelTitle;
    [SerializeField]
    protected Scrollbar m_scrollBar;
    [SerializeField]
    protected ScrollRect m_scrollRect;
    [SerializeField]
    protected string m_displayAnimationTriggerName2 = "display2";
    [SerializeField]
    protected string m_hideAnimationTriggerName2 = "hide2";
    protected int m_displayAnimationTriggerHash2;
    protected int m_hideAnimationTriggerHash2;
    protected bool m_wasPanelInit;

    public abstract void OnLeftArrowClicked();
    public abstract void OnRightArrowClicked();

    protected override void OnDestroyCommon()
    {
        base.OnDestroyCommon();
        m_panelTitle = null;
        m_scrollBar = null;
        m_scrollRect = null;
    }

    public override void Init()
    {
        base.Init();

        if(m_animator != null){
            // Each hash is computed only while it is still zero, so repeated Init calls skip the
            // work; with no animator both stay zero and the second triggers are never fired.
            if(m_displayAnimationTriggerHash2 == 0){
                m_displayAnimationTriggerHash2 = Animator.StringToHash(m_displayAnimationTriggerName2);
            }

            if(m_hideAnimationTriggerHash2 == 0){
                m_hideAnimationTriggerHash2 = Animator.StringToHash(m_hideAnimationTriggerName2);
            }
        }
    }

    protected override void TryPlayDisplayAnim(int displayType = 0)
    {
        if (m_animator != null)
        {
            // Type 0 fires the inherited trigger and type 1 fires the second one; any other value,
            // or an unset hash, fires nothing.
            if (displayType == 0 && m_displayAnimationTriggerHash != 0)
            {
                m_animator.SetTrigger(m_displayAnimationTriggerHash);
            } else if (displayType == 1 && m_displayAnimationTriggerHash2 != 0)
            {
                m_animator.SetTrigger(m_displayAnimationTriggerHash2);
            }
        }
    }

    /// <summary>
    /// Launch the hide trigger on the Panel's animator
    /// </summary>
    protected override void TryPlayHideAnim(int hideType = 0)
    {
        if (m_animator != null)
        {
            // Same choice as on the display side: 0 fires the inherited hide trigger, 1 fires the
            // second, and anything else does nothing.
            if (hideType == 0 && m_hideAnimationTriggerHash != 0)
            {
                m_animator.SetTrigger(m_hideAnimationTriggerHash);
            } else if (hideType == 1 && m_hideAnimationTriggerHash2 != 0)
            {
                m_animator.SetTrigger(m_hideAnimationTriggerHash2);
            }
        }
    }

    public void OnHomeMenuButtonBlicked()
    {
        // The click sound plays only when GoToHome returns true.
        if (Singleton<REMenuManager>.Instance.GoToHome())
        {
            REUISoundsManager.Instance.PlayClickOkSound();
        }
    }

    public bool WasPanelInit { get { return m_wasPanelInit; } }
}
