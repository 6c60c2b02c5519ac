/*
 * One-shot trigger for a moving ground block. The first 2D trigger contact from an object on
 * m_layer (13 by default) tells the owning block to start moving. Later contacts are ignored until
 * Init resets the flag.
 */
using UnityEngine;

public class REMovingBlockTrigger2D : MonoBehaviour
{
    public int m_layer = 13;

    [SerializeField]
    private REMovingGroundBlock m_movingBlock;
    [SerializeField]
    private Collider2D m_trigger;

    private bool m_isMoving;

    #region MODEL

    /// <summary>
    /// Re-arms the trigger for a new activation of the block.
    /// </summary>
    public void Init()
    {
        m_isMoving = false;
        m_trigger.enabled = true;
    }

    #endregion

    // ---------------------------------------------
    // MonoBehaviour contract
    // ---------------------------------------------
    void OnDestroy()
    {
        m_movingBlock = null;
        m_trigger = null;
    }

    public void Disable()
    {
        m_trigger.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!m_isMoving && other.gameObject.layer == m_layer)
        {
            m_movingBlock.OnChildTriggerEnter2D();
            m_isMoving = true;
        }
    }
}
