/*
 * Holds award values, grouped into families, and returns one by family and index. It registers
 * itself as the shared instance on Awake if none is set.
 */
using System;
using UnityEngine;

public class REAwardManager : Singleton<REAwardManager>
{
    [Serializable]
    public class AwardFamily
    {
        public int[] m_awards;
    }

    [SerializeField]
    protected AwardFamily[] m_awardsFamilies;

    private void OnDestroy()
    {
        if (m_awardsFamilies != null)
        {
            Array.Clear(m_awardsFamilies, 0, m_awardsFamilies.Length);
            m_awardsFamilies = null;
        }
    }

    // Use this for initialization
    void Awake () {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    /// <summary>
    /// Indexes both arrays directly, so family and id must be within the configured lengths or an
    /// IndexOutOfRangeException is thrown.
    /// </summary>
    public int GetAward(int family, int id)
    {
        return m_awardsFamilies[family].m_awards[id];
    }
}
