/*
 * Pooled holder for a background decoration. On activation it is either placed directly or pushed
 * along a forward axis to a fixed depth from a reference point. The caller can then call the
 * update methods each frame to drift it sideways. Decoration items and sprites attached to it live
 * in lists borrowed lazily from REPoolsManager. ResetObject hands every item, sprite and list back
 * to the pool and nulls the lists, so the next Add call borrows fresh ones.
 */
using UnityEngine;

public class REDecorationBlock : MonoBehaviour, IPoolableObject
{
    public int m_decorationID;

    public Renderer m_renderer;

    [System.NonSerialized]
    public Vector3 m_spawnPosition;
    /// <summary>
    /// Units per second of sideways drift, used only by the moving update methods; it is set on
    /// every activation, and the default 0 keeps the block still.
    /// </summary>
    protected float m_rightSpeed;

    protected FixedSizeArray<REDecorationItem> m_decorationItems;
    protected FixedSizeArray<REDecorationSprite> m_decorationSprites;

    // ---------------------------------------------
    // MonoBehaviour contract
    // ---------------------------------------------
    void OnDestroy()
    {
        OnDestroyCommon();
    }

    protected void OnDestroyCommon()
    {
        m_renderer = null;
        
        if (m_decorationItems != null)
        {
            m_decorationItems.Clear();
            m_decorationItems = null;
        }

        if (m_decorationSprites != null)
        {
            m_decorationSprites.Clear();
            m_decorationSprites = null;
        }
    }

    #region MODEL

    /// <summary>
    /// The spawn position is applied as a local position, relative to the parent transform.
    /// </summary>
    public virtual void Activate(Vector3 spawnPosition, float width, float rightSpeed = 0.0f)
    {
        m_rightSpeed = rightSpeed;

        m_spawnPosition = spawnPosition;
        transform.localPosition = m_spawnPosition;

        m_renderer.enabled = true;
        enabled = true;
    }

    /// <summary>
    /// Projects the offset from the reference point onto forwardVector, then shifts the spawn point
    /// so that projection equals distanceToReference. Example: reference at the origin, forward
    /// (0,0,1), spawn (2,0,3) and distance 10 give size 3 and a shift of 7, so the block lands at
    /// (2,0,10). The result is exact only when forwardVector has unit length.
    /// </summary>
    public void ActiveBillboarded(Vector3 spawnPosition, Vector3 referencePosition, Vector3 forwardVector, float distanceToReference, float rightSpeed = 0.0f)
    {
        m_rightSpeed = rightSpeed;

        Vector3 direction = spawnPosition - referencePosition;
        float size = Vector3.Dot(direction, forwardVector);

        spawnPosition += forwardVector * (distanceToReference - size);

        m_spawnPosition = spawnPosition;
        transform.localPosition = m_spawnPosition;

        m_renderer.enabled = true;
        enabled = true;
    }

    /// <summary>
    /// Items and sprites are released one by one before their list is emptied and returned. Nulling
    /// each list afterwards makes the next Add call borrow a new one.
    /// </summary>
    public virtual void ResetObject()
    {
        m_renderer.enabled = false;
        enabled = false;

        if (m_decorationItems != null)
        {
            REPoolsManager poolsManager = REPoolsManager.Instance;

            for (int i = 0, count = m_decorationItems.Count; i < count; ++i)
            {
                poolsManager.ReleaseDecorationItem(m_decorationItems.Get(i));
            }

            m_decorationItems.Clear();
            poolsManager.ReleaseDecorationItemsList(m_decorationItems);
            m_decorationItems = null;
        }

        if (m_decorationSprites != null)
        {
            REPoolsManager poolsManager = REPoolsManager.Instance;

            for (int i = 0, count = m_decorationSprites.Count; i < count; ++i)
            {
                poolsManager.ReleaseDecorationSprite(m_decorationSprites.Get(i));
            }

            m_decorationSprites.Clear();
            poolsManager.ReleaseDecorationSpritesList(m_decorationSprites);
            m_decorationSprites = null;
        }
    }

    public void SetForwardVector(Vector3 newForwardVector)
    {
        transform.forward = newForwardVector;
    }

    /// <summary>
    /// Applies the same depth correction as ActiveBillboarded to the current position, so repeated
    /// calls keep the block at a constant depth while the reference point moves.
    /// </summary>
    public void UpdateBillboardedBlock(Vector3 referencePosition, Vector3 forwardVector, float distanceToReference)
    {
        Vector3 direction = transform.localPosition - referencePosition;
        float size = Vector3.Dot(direction, forwardVector);

        transform.localPosition += forwardVector * (distanceToReference - size);
    }

    /// <summary>
    /// Adds drift along rightVector of m_rightSpeed times frame time; at speed 2 with a 0.02 s
    /// frame, the block moves 0.04 units.
    /// </summary>
    public void UpdateMovingBillboardedBlock(Vector3 referencePosition, Vector3 forwardVector, float distanceToReference, Vector3 rightVector)
    {
        Vector3 direction = transform.localPosition - referencePosition;
        float size = Vector3.Dot(direction, forwardVector);

        transform.localPosition += forwardVector * (distanceToReference - size) + rightVector * m_rightSpeed * Time.deltaTime;
    }

    /// <summary>
    /// Drifts along Vector3.right in the parent's space, not along the block's own facing.
    /// </summary>
    public void UpdateMovingBlock()
    {
        transform.localPosition += Vector3.right * m_rightSpeed * Time.deltaTime;
    }

    /// <summary>
    /// Borrows a list from the pool on the first add after activation or reset.
    /// </summary>
    public void AddDecorationItem(REDecorationItem newItem)
    {
        if (m_decorationItems == null)
        {
            m_decorationItems = REPoolsManager.Instance.GetDecorationItemsList();
        }

        m_decorationItems.Add(newItem);
    }

    public void AddDecorationSprite(REDecorationSprite newSprite)
    {
        if (m_decorationSprites == null)
        {
            m_decorationSprites = REPoolsManager.Instance.GetDecorationSpritesList();
        }

        m_decorationSprites.Add(newSprite);
    }

    #endregion // MODEL
}
