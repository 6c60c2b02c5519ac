/*
 * Child collider of a wave that relays trigger entries to the ARIWave on itself or a parent.
 * EnableCollider switches the 2D collider on and ResetObject switches it off. Collision entries
 * only log a message and are not forwarded.
 */
using UnityEngine;

public class ARWaveCollider : MonoBehaviour
{
    //------------------------------------------------------------------------//
    // PRIVATE METHODS														  //
    //------------------------------------------------------------------------//
    private ARIWave m_parentWave;
    [SerializeField]
    private Collider2D m_collider;

    void OnDestroy()
    {
        m_parentWave = null;
        m_collider = null;
    }

    //------------------------------------------------------------------------//
    // PUBLIC METHODS														  //
    //------------------------------------------------------------------------//

    public void EnableCollider()
    {
        m_collider.enabled = true;
    }

    public void ResetObject()
    {
        m_collider.enabled = false; //no physics on this objects
    }
    public void OnCollisionEnter2D(Collision2D coll)
    {
        // The parent wave is looked up on the first contact and cached until destruction.
        if(m_parentWave == null)
        {
            m_parentWave = GetComponentInParent<ARIWave>();
        }
        Debug.Log("collision");
    }
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (m_parentWave == null)
        {
            m_parentWave = GetComponentInParent<ARIWave>();
        }
        // The trigger is forwarded with only the other collider; this collider is not passed
        // along.
        m_parentWave.OnChildTriggerEnter2D(other);
        Debug.Log("trigger");
    }
}
