/*
 * Repeatedly toggles many decoration items on and off to exercise their activation. Start
 * instantiates m_numberOfInstancesPerPrefab copies of each prefab and keeps their REDecorationItem
 * components. An endless coroutine calls Init on all of them, waits delay seconds, calls
 * ResetObject on all of them, and waits again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class RendererDeactivationTest: MonoBehaviour {

    public GameObject[] m_prefabs;

    public int m_numberOfInstancesPerPrefab = 20;

    private FixedSizeArray<REDecorationItem> m_decoItems;

    public float delay = 0.2f;

    // Use this for initialization
    void Start()
    {
        // The capacity equals prefabs times instances per prefab: 2 prefabs times 20 gives 40.
        m_decoItems= new FixedSizeArray<REDecorationItem>(m_numberOfInstancesPerPrefab * m_prefabs.Length);

        for (int idx = 0; idx < m_prefabs.Length; idx++)
        {
            for (int j = 0; j < m_numberOfInstancesPerPrefab; j++)
            {
                // Each prefab needs an REDecorationItem on its root object, because GetComponent
                // looks only there.
                REDecorationItem decorationItem = Instantiate(m_prefabs[idx]).GetComponent<REDecorationItem>();
                m_decoItems.Add(decorationItem);
            }
        }

        StartCoroutine(ToggleActivation());
    }

    IEnumerator ToggleActivation()
    {
        while (true)
        {
            for (int i = 0; i < m_decoItems.Count; i++)
            {
                // Every item is given the same position, Vector3.back * 20, which is (0, 0, -20).
                m_decoItems.Get(i).Init(Vector3.back * 20, true);
            }

            yield return new WaitForSeconds(delay);

            for (int i = 0; i < m_decoItems.Count; i++)
            {
                m_decoItems.Get(i).ResetObject();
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
        if (m_decoItems != null)
        {
            m_decoItems.Clear();
            m_decoItems = null;
        }
    }
}
