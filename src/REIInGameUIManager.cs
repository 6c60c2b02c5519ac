/*
 * Abstract base for the in-game UI manager. It declares the pause, countdown, game-over and
 * tutorial panel hooks that subclasses implement, and supplies two concrete helpers that return to
 * the menu scene through the scenes manager.
 */
using UnityEngine;

public abstract class REIInGameUIManager : Singleton<REIInGameUIManager>
{
    public abstract bool DisplayPausePanel();

    public abstract void ResumeGameFromPausePanel();

    public bool GoToHomeMenuScene( int startingPanel )
    {
        // Passes the loader's result through, so the caller can tell whether the load request was
        // accepted.
        return REScenesManager.Instance.LoadMenuScene(startingPanel, false);
    }

    public void GoToHomeMenuSceneClick()
    {
        // The click sound plays only when LoadMenuScene returns true; a refused load stays silent.
        if (REScenesManager.Instance.LoadMenuScene((int)REMenuManager.MenuPanels.HOME, false))
        {
            REUISoundsManager.Instance.PlayClickOkSound();
        }
    }

    public abstract void OnGameOverScreenEnd();

    public abstract void OnCountDownScreenEnd();

    public abstract void DisplayTutorialPanel(RETutorialPanelInfo tutorialInfo, RETutorialPanelContent content, RETutorialTriggerInfo tutorialTriggerInfo);

    public abstract void HideTutorialPanel();

    public abstract void DisplayMenuTutorialPanel(RETutorialPanelInfo tutorialInfo, REMenuTutorialContent content, REPanel parent);

    public abstract void HideMenuTutorialPanel();
}
