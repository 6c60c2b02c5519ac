/*
 * Reuses ARGroupTriggerableObject instances cloned from one prefab. Fill creates m_fillCount reset
 * clones up front. AllocateOrCreate pops the last available one, and clones a new one only when
 * the pool is empty and m_addedObjects + 1 stays within the list's capacity. Release resets an
 * object before returning it to the base pool.
 */
using UnityEngine;

[System.Obsolete]
public class ARGroupObjectPool : TObjectPool<ARGroupTriggerableObject> {

    private GameObject m_groupObjectPrefab;

    public ARGroupObjectPool(int size, GameObject prefab, int fillCount = -1) : base(size) {
        if (fillCount < 0) {
            m_fillCount = size;
        } else {
            m_fillCount = fillCount;
        }
        m_groupObjectPrefab = prefab;
        SetSize(size);
    }

    protected override void Fill() {
        for (int i = 0; i < m_fillCount; ++i) {
            ARGroupTriggerableObject newObject = GameObject.Instantiate<GameObject>(m_groupObjectPrefab).GetComponent<ARGroupTriggerableObject>();
            m_availableObjects.Add(newObject);
            newObject.ResetObject();
            m_addedObjects++;
        }
    }

    public ARGroupTriggerableObject AllocateOrCreate() {
        // Capacity 10 with 9 added allows one more clone; with 10 added, nothing is created.
        if (m_availableObjects.Count == 0 && (m_addedObjects + 1) <= (m_availableObjects.GetCapacity())) {
            ARGroupTriggerableObject newObject = GameObject.Instantiate<GameObject>(m_groupObjectPrefab).GetComponent<ARGroupTriggerableObject>();
            m_availableObjects.Add(newObject);
            newObject.ResetObject();
            m_addedObjects++;
        }

        return (ARGroupTriggerableObject)m_availableObjects.RemoveLast();
    }

    public override void Release(object entry) {
        (entry as ARGroupTriggerableObject).ResetObject();
        base.Release(entry);
    }
}
