/*
 * Sprite-based decoration piece. Init activates the GameObject, caches the transform and sprite
 * renderer on first use, positions it, and by default faces it against the background camera's
 * flat forward direction. ResetObject hides the sprite and deactivates the whole GameObject.
 */
using System;
using UnityEngine;

public class REDecorationSprite : MonoBehaviour, IPoolableObject
{
    public int m_decoSpriteID;

    // We cache it to avoid subsequent recall
    [NonSerialized]
    public Transform m_transform;

    private SpriteRenderer m_spriteRenderer;

    // ---------------------------------------------
    // MonoBehaviour contract
    // ---------------------------------------------
    void OnDestroy()
    {
        m_transform = null;
        m_spriteRenderer = null;
    }

    #region MODEL
    public void Init(Vector3 spawnPosition, bool useBillBoard = true)
    {
        base.gameObject.SetActive(true);

        if (m_transform == null)
        {
            m_transform = transform;
            // The cast gives null if the attached renderer is not a SpriteRenderer.
            m_spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
        }

        m_transform.localPosition = spawnPosition;

        if (useBillBoard)
            m_transform.forward = -REGameBackgroundCamera.Instance.m_flatForwardDirection;

        m_spriteRenderer.enabled = true;
    }

    public void ResetObject()
    {
        if (m_spriteRenderer == null)
            m_spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;

        m_spriteRenderer.enabled = false;
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs Init or ResetObject to have run first so the sprite renderer is cached.
    /// </summary>
    public void ChangeSprite(Sprite newSprite)
    {
        m_spriteRenderer.sprite = newSprite;
    }
    #endregion // MODEL
}
