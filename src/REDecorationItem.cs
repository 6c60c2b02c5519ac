/*
 * Pooled decoration piece that caches its transform and renderer on the first Init, moves to a
 * local position, and by default turns to face against the background camera's flat forward
 * direction. Reset only hides the renderer and leaves the GameObject active.
 */
using System;
using UnityEngine;

public class REDecorationItem : MonoBehaviour, IPoolableObject
{
    public int m_itemID;

    // We cache it to avoid subsequent recall
    [NonSerialized]
    public Transform m_transform;

    private Renderer m_renderer;

    // ---------------------------------------------
    // MonoBehaviour contract
    // ---------------------------------------------
    void OnDestroy()
    {
        m_transform = null;
        m_renderer = null;
    }

    #region MODEL

    public void Init(Vector3 spawnPosition, bool useBillBoard = true)
    {
        if (m_transform == null)
        {
            m_transform = transform;
            m_renderer = GetComponent<Renderer>();
        }

        m_transform.localPosition = spawnPosition;

        if (useBillBoard)
            m_transform.forward = -REGameBackgroundCamera.Instance.m_flatForwardDirection;

        m_renderer.enabled = true;
    }

    public void ResetObject()
    {
        // ResetObject can run before any Init, so the renderer is looked up here if it is not
        // cached yet.
        if (m_renderer == null)
            m_renderer = GetComponent<Renderer>();

        m_renderer.enabled = false;
    }

    #endregion // MODEL
}
