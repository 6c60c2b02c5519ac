/*
 * Base for tutorial content: OnDisplay places it under a parent, centred at unit scale, and each
 * subclass defines how it is hidden.
 */
using UnityEngine;

public abstract class REITutorialContent : MonoBehaviour 
{
    /****  Public Members ****/
    [Header("Animations")]
    public string m_defaultStateName;

    public virtual void OnDisplay(Transform parent)
    {
        RectTransform rectTransform = transform as RectTransform;
        // Passing false keeps local values rather than world ones, so the next two lines set the
        // final placement inside the parent.
        rectTransform.SetParent(parent, false);
        rectTransform.anchoredPosition = Vector2.zero;
        rectTransform.localScale = Vector3.one;
    }

    public abstract void OnHide();
}
