/*
 * Pools ARAccelerator instances cloned from one prefab. Fill clones m_fillCount of them into
 * m_availableObjects and resets each one. AllocateOrCreate takes the last available one, and
 * clones a fresh one first only when none is left and the capacity allows it. Release resets an
 * object before handing it to the base class.
 */
using UnityEngine;

[System.Obsolete]
public class ARAcceleratorPool : TObjectPool<ARAccelerator> {

    private GameObject m_acceleratorPrefab = null;

    public ARAcceleratorPool(int size, GameObject prefab, int fillCount = -1) : base(size) {
        if (fillCount < 0) {
            m_fillCount = size;
        } else {
            m_fillCount = fillCount;
        }
        m_acceleratorPrefab = prefab;
        SetSize(size);
    }

    protected override void Fill() {
        for (int i = 0; i < m_fillCount; ++i) {
            ARAccelerator newAccelerator = GameObject.Instantiate<GameObject>(m_acceleratorPrefab).GetComponent<ARAccelerator>();
            m_availableObjects.Add(newAccelerator);
            newAccelerator.ResetObject();
            m_addedObjects++;
        }
    }

    public ARAccelerator AllocateOrCreate() {
        // m_addedObjects counts every clone made, including ones handed out. With capacity 4 and 4
        // already added, an empty pool clones nothing.
        if (m_availableObjects.Count == 0 && (m_addedObjects + 1) <= (m_availableObjects.GetCapacity())) {
            ARAccelerator newAccelerator = GameObject.Instantiate<GameObject>(m_acceleratorPrefab).GetComponent<ARAccelerator>();
            m_availableObjects.Add(newAccelerator);
            newAccelerator.ResetObject();
            m_addedObjects++;
        }

        return (ARAccelerator)m_availableObjects.RemoveLast();
    }

    public override void Release(object entry) {
        (entry as ARAccelerator).ResetObject();
        base.Release(entry);
    }
}
