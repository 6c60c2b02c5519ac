/*
 * Repeatedly toggles many collectibles on and off to exercise their activation. Start instantiates
 * m_numberOfInstancesPerPrefab copies of each prefab and keeps their RECollectible components. An
 * endless coroutine calls Init on all of them, waits delay seconds, calls ResetObject on all of
 * them, and waits again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ColliderDeactivationTest : MonoBehaviour {

    public GameObject[] m_prefabs;

    public int m_numberOfInstancesPerPrefab = 20;

    private FixedSizeArray<RECollectible> m_activeColletibles;

    public float delay = 0.2f;

	// Use this for initialization
	void Start () {
        // The capacity matches exactly the number added below: 3 prefabs times 20 instances gives
        // 60.
        m_activeColletibles = new FixedSizeArray<RECollectible>(m_numberOfInstancesPerPrefab * m_prefabs.Length);

        for (int idx = 0; idx < m_prefabs.Length; idx++)
        {
            for (int j = 0; j < m_numberOfInstancesPerPrefab; j++)
            {
                // Each prefab needs an RECollectible on its root object, because GetComponent
                // looks only there.
                RECollectible collectible = Instantiate(m_prefabs[idx]).GetComponent<RECollectible>();
                m_activeColletibles.Add(collectible);
            }
        }

        StartCoroutine(ToggleActivation());
	}

    IEnumerator ToggleActivation()
    {
        while(true)
        {
            for (int i = 0; i < m_activeColletibles.Count; i++)
            {
                m_activeColletibles.Get(i).Init(Vector3.zero, null);
            }

            yield return new WaitForSeconds(delay);

            for (int i = 0; i < m_activeColletibles.Count; i++)
            {
                m_activeColletibles.Get(i).ResetObject();
            }

            yield return new WaitForSeconds(delay);
        }
    }

    void OnDestroy()
    {
        // Only the references are released; the instantiated objects are not destroyed here.
        if (m_prefabs != null)
        {
            Array.Clear(m_prefabs, 0, m_prefabs.Length);
            m_prefabs = null;
        }
        if (m_activeColletibles != null)
        {
            m_activeColletibles.Clear();
            m_activeColletibles = null;
        }
    }
}
