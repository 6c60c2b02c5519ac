/*
 * Asset that pairs a panel type and a localized title ID with the tutorial content to show.
 */
using UnityCustom.Localization;
using UnityEngine;

public class RETutorialPanelInfo : ScriptableObject 
{
    /****  Public Members  ****/
    public int m_panelType;

    [StringID]
    public int m_titleId;

    public REITutorialContent m_content;

    void OnDestroy()
    {
        m_content = null;
    }
}
