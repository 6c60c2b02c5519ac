/*
 * Serializable pairing of a material path with an integer ID, which the constructor resets to -1.
 */
using UnityEngine;

[System.Serializable]
public class MaterialResourceInfo
{
    public string m_materialPath;
    public int m_materialID = -1;

    public MaterialResourceInfo(string path)
    {
        m_materialPath = path;
        m_materialID = -1;
    }
}
