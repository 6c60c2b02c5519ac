/*
 * Calls Resources.Load loadCnt times with the same resource name and keeps every returned
 * reference in an array.
 */
using UnityEngine;

public class MultipleLoadedResource : MonoBehaviour {

    public string resourceName;

    public int loadCnt = 50;

    private GameObject[] m_loadedResources;

	void Start () {
        m_loadedResources = new GameObject[loadCnt];

        for (int i = 0; i < loadCnt; i++)
        {
            m_loadedResources[i] = Resources.Load<GameObject>(resourceName);
        }
	}
}
