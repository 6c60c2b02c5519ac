/*
 * One landscape's toggle row. Init parents it, labels it with the landscape name and mirrors the
 * landscape's unlocked flag; user changes and SetValue write back to that same landscape info.
 */
using UnityEngine;
using UnityEngine.UI;

public class RELandscapeTestChoicePart : MonoBehaviour 
{
    /****  Private Members ****/
    [SerializeField]
    private Toggle m_landscapeChoiceToggle;

    [SerializeField]
    private Text m_toggleText;

    private RELandscapeInfo m_linkedLandscape;

    void OnDestroy()
    {
        m_landscapeChoiceToggle = null;
        m_toggleText = null;
        m_linkedLandscape = null;
    }

    public void Init(RELandscapeInfo linkedLandscapeInfo, Transform parent)
    {
        m_linkedLandscape = linkedLandscapeInfo;

        RectTransform transformRT = transform as RectTransform;
        transformRT.SetParent(parent, false);
        // Appending each row as the last sibling keeps the rows in creation order, which is
        // landscape index order.
        transformRT.SetAsLastSibling();

        m_toggleText.text = linkedLandscapeInfo.m_landscapeName;
        m_landscapeChoiceToggle.isOn = linkedLandscapeInfo.m_wasUnlocked;
    }

    public void OnValueChanged(bool newValue)
    {
        m_linkedLandscape.m_wasUnlocked = newValue;
    }

    public void SetValue(bool value)
    {
        m_linkedLandscape.m_wasUnlocked = value;
        // The flag is written first, so if the toggle's change event calls OnValueChanged it only
        // writes the same value again.
        m_landscapeChoiceToggle.isOn = value;
    }
}
