/*
 * Lets the player choose between a cloud save and a local save. Display fills the four text fields
 * with both saves' game times and dates and stores the callback. Each choice button invokes that
 * callback, with true for cloud or false for local, before hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ARCloudSavePopup : REPanel
{
    [SerializeField, Header("Could save popup")]
    private Text m_cloudSaveGameTime;
    [SerializeField]
    private Text m_cloudModifiedSaveDate;
    [SerializeField]
    private Text m_localSaveGameTime;
    [SerializeField]
    private Text m_localModifiedSaveDatae;

    /// <summary>
    /// Only Display sets this field, so the choice handlers need Display to have run first.
    /// </summary>
    private Action<bool> m_onChoiceConfirmed;

    void OnDestroy()
    {
        m_cloudSaveGameTime = null;
        m_cloudModifiedSaveDate = null;
        m_localSaveGameTime = null;
        m_localModifiedSaveDatae = null;
    }

    public void Display(string cloudGameTime, string cloudSaveDate, string localGameTime, string localSaveDate, Action<bool> onChoiceConfirmed, int displayType = 0)
    {
        m_cloudSaveGameTime.text = cloudGameTime;
        m_cloudModifiedSaveDate.text = cloudSaveDate;
        m_localSaveGameTime.text = localGameTime;
        m_localModifiedSaveDatae.text = localSaveDate;

        m_onChoiceConfirmed = onChoiceConfirmed;

        this.Display(displayType);
    }

    public void OnLocalSaveClicked()
    {
        REUISoundsManager.Instance.PlayClickOkSound();
        m_onChoiceConfirmed(false);
        Hide(0);
    }

    public void OnCloudSaveClicked()
    {
        REUISoundsManager.Instance.PlayClickOkSound();
        m_onChoiceConfirmed(true);
        Hide(0);
    }
}
