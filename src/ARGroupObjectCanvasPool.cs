/*
 * Keeps ARGroupObjectsCanvas instances made from one prefab for reuse. Each clone is reset as it
 * is added, and AllocateOrCreate removes the most recently added available one. Release resets a
 * canvas before the base class takes it back.
 */
using UnityEngine;

[System.Obsolete]
public class ARGroupObjectCanvasPool : TObjectPool<ARGroupObjectsCanvas> {

    private GameObject m_canvasPrefab;

    /// <summary>
    /// A negative fillCount, the default, makes Fill create size objects; a fillCount of 0 makes it
    /// create none.
    /// </summary>
    public ARGroupObjectCanvasPool(int size, GameObject prefab, int fillCount = -1) : base(size) {
        if (fillCount < 0) {
            m_fillCount = size;
        } else {
            m_fillCount = fillCount;
        }
        m_canvasPrefab = prefab;
        SetSize(size);
    }

    protected override void Fill() {
        for (int i = 0; i < m_fillCount; ++i) {
            ARGroupObjectsCanvas newCanvas = GameObject.Instantiate<GameObject>(m_canvasPrefab).GetComponent<ARGroupObjectsCanvas>();
            m_availableObjects.Add(newCanvas);
            newCanvas.ResetObject();
            m_addedObjects++;
        }
    }

    public ARGroupObjectsCanvas AllocateOrCreate() {
        if (m_availableObjects.Count == 0 && (m_addedObjects + 1) <= (m_availableObjects.GetCapacity())) {
            ARGroupObjectsCanvas newCanvas = GameObject.Instantiate<GameObject>(m_canvasPrefab).GetComponent<ARGroupObjectsCanvas>();
            m_availableObjects.Add(newCanvas);
            newCanvas.ResetObject();
            m_addedObjects++;
        }

        return (ARGroupObjectsCanvas)m_availableObjects.RemoveLast();
    }

    /// <summary>
    /// entry must be a non-null ARGroupObjectsCanvas; otherwise the cast yields null and
    /// ResetObject throws.
    /// </summary>
    public override void Release(object entry) {
        (entry as ARGroupObjectsCanvas).ResetObject();
        base.Release(entry);
    }
}
