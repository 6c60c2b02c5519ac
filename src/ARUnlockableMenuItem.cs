/*
 * Menu item base that adds a button, a button icon, two texts and a toggle. ResetObject disables
 * those components after the base reset, and IndentIcon shifts the icon and both text blocks to
 * the right.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCustom.Localization;

public class ARUnlockableMenuItem : ARMenuItem
{
    [SerializeField, Header("Common")]
    protected Button m_button;
    [SerializeField]
    protected Image m_buttonIcon;
    [SerializeField]
    protected Text m_buttonMainText;
    [SerializeField]
    protected LocalizedUIText m_buttonSubText;
    [SerializeField]
    protected CustomToggleButton m_toggleButton;

    void OnDestroy()
    {
        this.OnDestroyCommon();
    }

    protected override void OnDestroyCommon()
    {
        base.OnDestroyCommon();
        m_button = null;
        m_buttonIcon = null;
        m_buttonMainText = null;
        m_buttonSubText = null;
        m_toggleButton = null;
    }

    public override void ResetObject()
    {
        base.ResetObject();
        // Only the components are disabled, not their GameObjects.
        m_button.enabled = false;
        m_buttonIcon.enabled = false;
        m_buttonMainText.enabled = false;
        m_buttonSubText.enabled = false;
        m_toggleButton.enabled = false;
    }

    public virtual void IndentIcon(float indentMove)
    {
        // Requires a sprite on m_mainIcon; the width of its rect sets how far the texts sit past
        // the icon.
        float iconSize = m_mainIcon.sprite.rect.width;
        m_mainIcon.rectTransform.anchoredPosition = Vector2.right * indentMove;
        RectTransform rt = m_itemTitleText.transform as RectTransform;
        // The texts move right by the indent plus the icon width and shrink by the same amount
        // through a negative sizeDelta; e.g. an indent of 10 with a 64-wide icon puts them at x 74
        // with a sizeDelta of -74.
        rt.sizeDelta = new Vector2(-indentMove - iconSize, 0f);
        rt.anchoredPosition = Vector2.right * (indentMove + iconSize);
        rt = m_itemSubtitleText.transform as RectTransform;
        rt.sizeDelta = new Vector2(-indentMove - iconSize, 0f);
        rt.anchoredPosition = Vector2.right * (indentMove + iconSize);
    }

    public Button GetMainButton()
    {
        return m_button;
    }
}
