/*
 * Holds REPoolableFX instances cloned from a single prefab. Fill pre-creates m_fillCount reset
 * effects. AllocateOrCreate returns the last available one, first cloning a new one only if none
 * is available and m_addedObjects is below the list's capacity. Release resets an effect before
 * the base class takes it back.
 */
using UnityEngine;

[System.Obsolete]
public class ARWaterfallFxPool : TObjectPool<REPoolableFX>
{
    private GameObject m_fxPrefab;

    public ARWaterfallFxPool(int size, GameObject prefab, int fillCount = -1) : base(size)
    {
        if (fillCount < 0)
        {
            m_fillCount = size;
        }
        else
        {
            m_fillCount = fillCount;
        }
        m_fxPrefab = prefab;
        SetSize(size);
    }

    protected override void Fill()
    {
        for (int i = 0; i < m_fillCount; ++i)
        {
            REPoolableFX newFx = GameObject.Instantiate<GameObject>(m_fxPrefab).GetComponent<REPoolableFX>();
            m_availableObjects.Add(newFx);
            newFx.ResetObject();
            m_addedObjects++;
        }
    }

    public override void Release(object entry)
    {
        (entry as REPoolableFX).ResetObject();
        base.Release(entry);
    }

    public REPoolableFX AllocateOrCreate()
    {
        // m_addedObjects counts every clone ever made, so the limit also covers effects currently
        // handed out.
        if (m_availableObjects.Count == 0 && (m_addedObjects + 1) <= (m_availableObjects.GetCapacity()))
        {
            REPoolableFX newFx = GameObject.Instantiate<GameObject>(m_fxPrefab).GetComponent<REPoolableFX>();
            m_availableObjects.Add(newFx);
            newFx.ResetObject();
            m_addedObjects++;
        }

        return (REPoolableFX)m_availableObjects.RemoveLast();
    }
}
