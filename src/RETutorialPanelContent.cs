/*
 * Tutorial content with an optional Animator. Displaying enables the Animator and restarts its
 * default state on layer 0; hiding disables it, then detaches and destroys the object.
 */
using UnityEngine;

public class RETutorialPanelContent : REITutorialContent 
{
    /****  Private Members ****/
    [SerializeField]
    private Animator m_animator;

    void OnDestroy()
    {
        m_animator = null;
    }

    public override void OnDisplay(Transform parent)
    {
        if (m_animator != null)
        {
            m_animator.enabled = true;
            m_animator.Play(m_defaultStateName, 0);
        }

        base.OnDisplay(parent);
    }

    public override void OnHide()
    {
        if (m_animator != null)
        {
            m_animator.enabled = false;
        }

        transform.SetParent(null);
        Destroy(gameObject);
    }
}
