/*
 * Data on a decoration block: an ID, local positions for its decoration items, and a width that
 * defaults to 10.
 */
using UnityEngine;

public class REDecorationBlockInfo : MonoBehaviour
{
    public int m_decorationBlockID;

    public Vector3[] m_decorationsItemsLocalPositions;
    public float m_width = 10.0f;

    // ---------------------------------------------
    // MonoBehaviour contract
    // ---------------------------------------------
    void OnDestroy()
    {
        m_decorationsItemsLocalPositions = null;
    }
}
