/*
 * Shows a menu tutorial as a sequence of actions, each with one or more text pages. A next button
 * steps through the pages. Actions marked to wait for a click instead route the click to a named
 * UI Selectable through a raycast filter. Display resets to the first page of the first action.
 * OnNextClicked either advances through GoToNextPage or, while waiting, forwards the click. The
 * filter's callback, OnTargetSelectableClicked, moves to the next action or ends the tutorial.
 * Hiding marks the tutorial completed in the menu tutorial manager, and the don't-show toggle
 * completes them all.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCustom.Localization;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class REMenuTutorialPanel : REPanel
{
    [SerializeField]
    [Header("General")]
    protected Animator m_contentAnimator;
    [SerializeField]
    protected REMenuTutorialContent m_loadedTutorialContent;
    /// <summary>
    /// Set from the toggle; when true, TryHidePanel completes every tutorial in the manager's ID
    /// range.
    /// </summary>
    protected bool m_dontShowNextTutorials;
    /// <summary>
    /// Index into the content's sequence actions; shown one-based in the page text.
    /// </summary>
    protected int m_currentActionIdx;
    [SerializeField]
    protected ClickableRaycastFilter m_raycastFilter;

    [SerializeField]
    [Header("Popup")]
    protected LocalizedUIText m_mainText;
    [SerializeField]
    protected Text m_pageText;
    /// <summary>
    /// Index into the current action's text IDs; reset to 0 on each new action.
    /// </summary>
    protected int m_currentPageTextIdx;
    [SerializeField]
    protected Button m_nextButton;
    [SerializeField]
    protected LocalizedUIText m_nextButtonText;
    [SerializeField]
    [StringID]
    protected int m_nextPageStringId;
    [SerializeField]
    [StringID]
    protected int m_endTutorialStringId;
    [SerializeField]
    [StringID]
    protected int m_clickButtonStringId;
    [SerializeField]
    protected Toggle m_dontShowNextTutorialToggle;
    [System.NonSerialized]
    protected bool m_isWaitingClickOnSelectable;

    private void OnDestroy()
    {
        OnDestroyCommon();

        m_contentAnimator = null;
        m_loadedTutorialContent = null;
        m_mainText = null;
        m_pageText = null;
        m_nextButton = null;
        m_dontShowNextTutorialToggle = null;
    }

    public void Display(REMenuTutorialContent tutorialContent, REPanel parent)
    {
        m_loadedTutorialContent = tutorialContent;
        // Any click callbacks left on the actions are dropped, so only callbacks registered
        // through SetSelectable during this run are invoked.
        for(int i = m_loadedTutorialContent.m_sequenceActions.Length - 1; i>-1; --i)
        {
            m_loadedTutorialContent.m_sequenceActions[i].m_onSelectableClicked = null;
        }
        m_currentActionIdx = 0;
        m_currentPageTextIdx = 0;

        PrepareCurrentPage();

        if(m_loadedTutorialContent.m_animatorController != null)
        {
            m_contentAnimator.runtimeAnimatorController = m_loadedTutorialContent.m_animatorController;
            m_contentAnimator.enabled = true;
            m_contentAnimator.Play(m_loadedTutorialContent.m_defaultStateName);
        }

        // The toggle and the waiting flag start cleared on each display; the first page may then
        // arm the click wait at once.
        m_dontShowNextTutorialToggle.isOn = false;
        m_isWaitingClickOnSelectable = false;
        TryWaitForClickOnLastPage();

        Display((int)DisplayTypes.CenterScaleIn);
    }

    protected override void OnHide(int hideType, bool hideAtStart = false)
    {
        base.OnHide(hideType, hideAtStart);
        if(m_loadedTutorialContent != null)
        {
            // Completion is recorded when the panel hides, not when the last page is reached.
            REMenuTutorialManager.Instance.OnTutorialCompleted(m_loadedTutorialContent.m_tutoId);
            m_loadedTutorialContent.OnHide();
        }
        m_contentAnimator.enabled = false;
    }

    private void PrepareCurrentPage()
    {
        // Picks the button label for the page. On the last page of a waiting action it asks for
        // the click; on the last page of the last non-waiting action it ends the tutorial;
        // otherwise it offers the next page. For example, with two non-waiting actions of one page
        // each, the first shows the next-page label and the second the end label.
        if(m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_waitForClickToCompleteAction)
        {
            if(m_currentPageTextIdx + 1 == m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_textIds.Length)
            {
                m_nextButtonText.RefreshText(m_clickButtonStringId);
            }
            else
            {
                m_nextButtonText.RefreshText(m_nextPageStringId);
            }
        }
        else if((m_currentActionIdx + 1 == m_loadedTutorialContent.m_sequenceActions.Length) && (m_currentPageTextIdx + 1 == m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_textIds.Length))
        {
            m_nextButtonText.RefreshText(m_endTutorialStringId);
        }
        else
        {
            m_nextButtonText.RefreshText(m_nextPageStringId);
        }

        RefreshTexts();
    }


    /// <summary>
    /// Arms the highlight at once when the page shown is the last one of an action waiting for a
    /// click, as on an action's only page.
    /// </summary>
    private void TryWaitForClickOnLastPage()
    {
        if(m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_waitForClickToCompleteAction && m_currentPageTextIdx + 1 == m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_textIds.Length)
        {
            SetSelectableFilter();
            m_isWaitingClickOnSelectable = true;
        }
    }

    private void RefreshTexts()
    {
        RefreshPartNumber();
        m_mainText.RefreshText(m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_textIds[m_currentPageTextIdx]);
    }

    private void RefreshPartNumber()
    {
        // Counts actions, not text pages: every page of the second of three actions shows "2/3".
        m_pageText.text = (m_currentActionIdx + 1).ToString() + "/" + m_loadedTutorialContent.m_sequenceActions.Length;
    }

    private void SetSelectableFilter()
    {
        // A Selectable registered through SetSelectable is used first. Otherwise it searches
        // objects with the content's tag for one whose name matches the action's selectable name;
        // if none matches, the filter receives null.
        Selectable selectable = m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_foundSelectable;
        if(selectable == null)
        {
            GameObject[] foundGameObjects = GameObject.FindGameObjectsWithTag(m_loadedTutorialContent.m_selectablesTag);

            for (int i = foundGameObjects.Length - 1; i > -1; --i)
            {
                if (foundGameObjects[i].name == m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_selectableName)
                {
                    selectable = foundGameObjects[i].GetComponent<Selectable>();
                    break;
                }
            }
        }
        m_raycastFilter.SetSelectable(selectable, OnTargetSelectableClicked);
    }

    /// <summary>
    /// Lets the screen that owns a control register it, with an optional click callback. The
    /// control goes to the action with the highest index whose selectable name matches. Does
    /// nothing when no content is loaded.
    /// </summary>
    public void SetSelectable(Selectable selectable, string selectableName, REMenuTutorialContent.OnSelectableClickedDelegate onSelectableClickedDelegate = null)
    {
        if(m_loadedTutorialContent == null)
        {
            return;
        }

        for (int i = m_loadedTutorialContent.m_sequenceActions.Length - 1; i > -1; --i)
        {
            if (m_loadedTutorialContent.m_sequenceActions[i].m_selectableName == selectableName)
            {
                SetSelectableFilter(selectable, i, onSelectableClickedDelegate);
                break;
            }
        }
    }

    private void SetSelectableFilter(Selectable selectable, int actionIdx, REMenuTutorialContent.OnSelectableClickedDelegate onSelectableClickedDelegate)
    {
        m_loadedTutorialContent.m_sequenceActions[actionIdx].m_foundSelectable = selectable;
        m_loadedTutorialContent.m_sequenceActions[actionIdx].m_onSelectableClicked = onSelectableClickedDelegate;
    }

    private void OnTargetSelectableClicked()
    {
        if (m_loadedTutorialContent == null)
        {
            return;
        }

        // The action's own callback runs before the filter is cleared and the indices move on.
        m_isWaitingClickOnSelectable = false;
        if (m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_onSelectableClicked != null)
        {
            m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_onSelectableClicked();
        }
        m_raycastFilter.RemoveSelectable();

        // Moving the page index past the last page lets IsTutorialFinished detect the end when
        // this was the final action.
        ++m_currentPageTextIdx;
        if(!IsTutorialFinished())
        {
            // The end trigger is fired for the action being left, before the index moves, because
            // OnNewAction reads the current index.
            OnNewAction();
            ++m_currentActionIdx;
            m_currentPageTextIdx = 0;
            PrepareCurrentPage();
            TryWaitForClickOnLastPage();
        }
        else
        {
            TryHidePanel();
        }

    }

    private bool GoToNextPage()
    {
        // Returns false only when the last page of the last action is passed, after first moving
        // the page index past the end. On the last page of a waiting action that is not the final
        // one, it returns true without moving, because that action advances only through the
        // click.
        int textCount = m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_textIds.Length;

        if(m_currentPageTextIdx + 1 >= textCount)
        {
            if(m_currentActionIdx + 1 >= m_loadedTutorialContent.m_sequenceActions.Length)
            {
                ++m_currentPageTextIdx;
                return false;
            }

            // A non-waiting action moves to the next action's first page. If that next action
            // waits for a click, the filter is armed on its first page.
            if(!m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_waitForClickToCompleteAction)
            {
                OnNewAction();
                ++m_currentActionIdx;
                m_currentPageTextIdx = 0;

                if(m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_waitForClickToCompleteAction)
                {
                    SetSelectableFilter();
                    m_isWaitingClickOnSelectable = true;
                }
            }
        }
        else
        {
            ++m_currentPageTextIdx;
            // Reaching the last page of a waiting action arms the filter; with three pages, the
            // move from page 1 to page 2 does it.
            if(m_currentPageTextIdx + 1 >= textCount && m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_waitForClickToCompleteAction)
            {
                SetSelectableFilter();
                m_isWaitingClickOnSelectable = true;
            }
        }

        return true;
    }

    /// <summary>
    /// Fires the current action's end trigger on the content animator; callers invoke it before
    /// incrementing the action index.
    /// </summary>
    private void OnNewAction()
    {
        m_contentAnimator.SetTrigger(m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_endAnimatorTrigger);
    }

    public void OnNextClicked()
    {
        if(m_isWaitingClickOnSelectable)
        {
            // Cleared before the click is forwarded, so a next action that click arms stays armed.
            m_isWaitingClickOnSelectable = false;
            // The submit event goes to the filter's current target, so the next button acts as a
            // press on the highlighted control.
            Selectable selectable = m_raycastFilter.GetSelectable();
            if (selectable != null)
            {
                ExecuteEvents.Execute(selectable.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            }
            return;
        }

        // GoToNextPage returns false once the last page of the last action has been passed.
        if(GoToNextPage())
        {
            PrepareCurrentPage();
            REUISoundsManager.Instance.PlayClickOkSound();
        }
        else if(IsTutorialFinished())
        {
            TryHidePanel();
            REUISoundsManager.Instance.PlayClickOkSound();
        }
    }

    private bool IsTutorialFinished()
    {
        int textCount = m_loadedTutorialContent.m_sequenceActions[m_currentActionIdx].m_textIds.Length;

        // True once the page index is past the current action's pages and that action is the last.
        // For example, with two actions of three pages each, this is action index 1 with page
        // index 3.
        if ((m_currentPageTextIdx + 1 > textCount) && (m_currentActionIdx + 1 >= m_loadedTutorialContent.m_sequenceActions.Length))
        {
            return true;
        }
        return false;
    }

    public void ShowTutorialValueChanged(bool value)
    {
        m_dontShowNextTutorials = value;
    }

    protected void TryHidePanel()
    {
        if(Singleton<REIInGameUIManager>.Instance != null)
        {
            Singleton<REIInGameUIManager>.Instance.HideMenuTutorialPanel();
        }
        else
        {
            Singleton<REMenuManager>.Instance.HideMenuTutorialPanel();
        }
        
        // The toggle is read only when the panel hides, so setting it and then closing still
        // applies it.
        if(m_dontShowNextTutorials)
        {
            REMenuTutorialManager.Instance.CompleteAllTutorials();
        }

        REUISoundsManager.Instance.PlayClickOkSound();
    }

    public void OnCloseButtonClicked()
    {
        // The filter is cleared first so a pending click target does not outlast the panel.
        m_raycastFilter.RemoveSelectable();
        TryHidePanel();
    }
}
