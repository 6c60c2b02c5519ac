/*
 * Pools ARCharacterJail objects from one prefab. Clones are reset when created and handed out
 * newest-available first by AllocateOrCreate. Release resets them again before the base class
 * stores them.
 */
using UnityEngine;

[System.Obsolete]
public class ARJailPool : TObjectPool<ARCharacterJail> {

    private GameObject m_jailPrefab;

    /// <summary>
    /// fillCount below 0 means fill to size, so size 6 with no fillCount gives 6 clones.
    /// </summary>
    public ARJailPool(int size, GameObject prefab, int fillCount = -1) : base(size) {
        if (fillCount < 0) {
            m_fillCount = size;
        } else {
            m_fillCount = fillCount;
        }
        m_jailPrefab = prefab;
        SetSize(size);
    }

    protected override void Fill() {
        for (int i = 0; i < m_fillCount; ++i) {
            ARCharacterJail newJail = GameObject.Instantiate<GameObject>(m_jailPrefab).GetComponent<ARCharacterJail>();
            m_availableObjects.Add(newJail);
            newJail.ResetObject();
            m_addedObjects++;
        }
    }

    public ARCharacterJail AllocateOrCreate() {
        if (m_availableObjects.Count == 0 && (m_addedObjects + 1) <= (m_availableObjects.GetCapacity())) {
            ARCharacterJail newJail = GameObject.Instantiate<GameObject>(m_jailPrefab).GetComponent<ARCharacterJail>();
            m_availableObjects.Add(newJail);
            newJail.ResetObject();
            m_addedObjects++;
        }

        return (ARCharacterJail)m_availableObjects.RemoveLast();
    }

    /// <summary>
    /// Requires a non-null ARCharacterJail; any other entry makes the cast null and the call
    /// throws.
    /// </summary>
    public override void Release(object entry) {
        (entry as ARCharacterJail).ResetObject();
        base.Release(entry);
    }
}
