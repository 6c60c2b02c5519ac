/*
 * Forces a full garbage collection every m_timeBetweenGarbageCollection seconds from a looping
 * coroutine started by Start, and stops it in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class GarbageCollectionManager : MonoBehaviour
{
    /* Member */
    [SerializeField] float m_timeBetweenGarbageCollection = 5f;

    /* Functions */
    IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitForSeconds(m_timeBetweenGarbageCollection);
            System.GC.Collect();
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
