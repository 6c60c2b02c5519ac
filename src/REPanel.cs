/*
 * Base UI panel that tracks a displayed flag and shows or hides itself through a CanvasGroup, or
 * by toggling its Canvas when no group is assigned. Display and Hide act only when the state
 * changes. They first call the OnDisplay or OnHide hook, which sets the raycast and interactable
 * flags, and then fire an Animator trigger if one is configured. When an animator is present,
 * alpha is not set by the hooks but by OnDisplayAnimationBegin and OnAnimationEnd. Init resolves
 * the trigger hashes and applies the initial visibility once.
 */
using UnityEngine;
using System.Collections;

public class REPanel : MonoBehaviour
{
    /// <summary>
    /// How a panel appears; the value is passed on as the display type.
    /// </summary>
    public enum DisplayTypes
    {
        /// <summary>
        /// This is the only value, equal to 0, which is the default displayType.
        /// </summary>
        CenterScaleIn
    }

    #region Serialized

    [SerializeField]
    [Header("Panel Common")]
    protected CanvasGroup m_canvasGroup;

    [SerializeField]
    [Header("Animations")]
    protected Animator m_animator;

    [SerializeField]
    protected bool m_visibleAtStart = true;

    [SerializeField]
    protected string m_displayAnimationTriggerName = "display";

    [SerializeField]
    protected string m_hideAnimationTriggerName = "hide";

    #endregion

    #region Protected

    protected bool m_isDisplayed = false;

    /// <summary>
    /// Not serialized, so each instance starts false. Any Display or Hide call also sets it, so if
    /// one is made before Init, Init leaves visibility as it is.
    /// </summary>
    [System.NonSerialized]
    protected bool m_wasDisplayStateInit = false;

    /// <summary>
    /// Zero means not yet hashed. Init fills these in, and the Try*Anim methods skip a zero hash,
    /// so no trigger fires before Init.
    /// </summary>
    protected int m_displayAnimationTriggerHash; 
    protected int m_hideAnimationTriggerHash; 
    #endregion

    #region Init

    public virtual void Init()
    {
        if (m_animator != null)
        {
            if (m_displayAnimationTriggerHash == 0)
            {
                m_displayAnimationTriggerHash = Animator.StringToHash(m_displayAnimationTriggerName);
            }

            if (m_hideAnimationTriggerHash == 0)
            {
                m_hideAnimationTriggerHash = Animator.StringToHash(m_hideAnimationTriggerName);
            }
        }

        if (!m_wasDisplayStateInit)
        {
            m_wasDisplayStateInit = true;

            if (m_visibleAtStart)
            {
                Display();
            }
            else
            {
                HideAtStart();
            }
        }
    }

    #endregion

    #region Show/Hide

    protected virtual void OnDestroyCommon()
    {
        m_canvasGroup = null;
    }

    private void OnDestroy()
    {
        OnDestroyCommon();
    }

    public void Display(int displayType = 0)
    {
        if (!m_wasDisplayStateInit)
        {
            m_wasDisplayStateInit = true;
        }

        if (!m_isDisplayed)
        {
            m_isDisplayed = true;
            
            OnDisplay(displayType);

            TryPlayDisplayAnim(displayType);
        }
    }

    /// <summary>
    /// Unlike Display, this doesn't check m_isDisplayed, so one frame later it reruns OnDisplay and
    /// the display trigger even on a panel that is already shown.
    /// </summary>
    public virtual IEnumerator DisplayAsync(int displayType = 0)
    {
        if (!m_wasDisplayStateInit)
        {
            m_wasDisplayStateInit = true;
        }

        // always wait for next frame to ensure there is no ad lib 
        yield return null;

        m_isDisplayed = true;
        
        OnDisplay(displayType);

        TryPlayDisplayAnim(displayType);
    }

    protected virtual void OnDisplay(int displayType)
    {
        if (!m_wasDisplayStateInit)
        {
            m_wasDisplayStateInit = true;
        }

        // With an animator, alpha is left as it is for OnDisplayAnimationBegin to raise; without
        // one, the panel appears at once.
        bool hasAnimator = m_animator != null && m_displayAnimationTriggerHash != 0;
        if (m_canvasGroup != null)
        {
            if (!hasAnimator)
            {
                m_canvasGroup.alpha = 1.0f;
            }
            m_canvasGroup.blocksRaycasts = true;
            m_canvasGroup.interactable = true;
        }
        else
        {
            // Fallback when there is no CanvasGroup; it fails if this object has no Canvas
            // component.
            GetComponent<Canvas>().enabled = true;
        }
    }  

    public void Hide(int hideType = 0)
    {
        if (!m_wasDisplayStateInit)
        {
            m_wasDisplayStateInit = true;
        }

        if (m_isDisplayed)
        {
            m_isDisplayed = false;

            OnHide(hideType);

            TryPlayHideAnim(hideType);
        }
    }

    /// <summary>
    /// Sets the initial hidden state: it skips the displayed check and the hide trigger, and OnHide
    /// forces alpha to zero.
    /// </summary>
    public void HideAtStart(int hideType = 0)
    {
        if (!m_wasDisplayStateInit)
        {
            m_wasDisplayStateInit = true;
        }

        m_isDisplayed = false;

        OnHide(hideType, true);
    }

    protected virtual void OnHide(int hideType, bool hideAtStart = false)
    {
        if (!m_wasDisplayStateInit)
        {
            m_wasDisplayStateInit = true;
        }

        bool hasAnimator = m_animator != null && m_hideAnimationTriggerHash != 0;
        if (m_canvasGroup != null)
        {
            // At start there is no hide animation to fade the panel out, so alpha is zeroed even
            // when an animator exists.
            if (!hasAnimator || hideAtStart)
            {
                m_canvasGroup.alpha = 0.0f;
            }
            
            m_canvasGroup.blocksRaycasts = false;
            m_canvasGroup.interactable = false;
        }
        else
        {
            GetComponent<Canvas>().enabled = false;
        }
    }

    protected virtual void TryPlayDisplayAnim(int displayType = 0)
    {
        // try to play display animation
        if (m_animator != null && m_displayAnimationTriggerHash != 0)
        {
            m_animator.SetTrigger(m_displayAnimationTriggerHash);
        }
    }

    /// <summary>
    /// Acts only while displayed, so a call that arrives after Hide leaves the panel transparent.
    /// </summary>
    public void OnDisplayAnimationBegin()
    {
        if (m_isDisplayed)
        {
            if (m_canvasGroup != null)
            {
                m_canvasGroup.alpha = 1.0f;
            }
        }
    }

    protected virtual void TryPlayHideAnim(int hideType = 0)
    {
        // try to play hide animation
        if (m_animator != null && m_hideAnimationTriggerHash != 0)
        {
            m_animator.SetTrigger(m_hideAnimationTriggerHash);
        }
    }

    /// <summary>
    /// Mirrors OnDisplayAnimationBegin: it zeroes alpha only if the panel is hidden at that moment.
    /// </summary>
    public void OnAnimationEnd()
    {
        if (!m_isDisplayed)
        {
            if (m_canvasGroup != null)
            {
                m_canvasGroup.alpha = 0.0f;
            }
        }
    }

    public bool IsDisplayed
    {
        get
        {
            return m_isDisplayed;
        }
    }

    #endregion

    #region Public methods

    public void SetRenderCamera(Camera renderCamera)
    {
        GetComponent<Canvas>().worldCamera = renderCamera;
    }
    #endregion
}
