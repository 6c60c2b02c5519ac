/*
 * Singleton that owns the game's statistics items. It looks them up by m_id through a dictionary
 * that Init builds only once. Awake starts a coroutine that loads one unloaded stat per frame, and
 * LoadStats stops it and loads the remaining ones at once. Get, Set and Add by ID all go through
 * the dictionary, so Init must have run first. The virtual game-event hooks do nothing or return 0
 * in this class.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Collections;

public class REStatsManager : Singleton<REStatsManager>
{
    /* Members */
    [SerializeField] protected REStatsItem[] m_statsItem;

    protected Dictionary<int, REStatsItem> m_statsItemsById;
    protected bool m_wasInit;
    private IEnumerator m_loadAsyncCoroutine;

    #region MonoSingleton Functions
    void OnDestroy()
    {
        OnDestroyCommon();
    }

    /// <summary>
    /// Shared teardown: clears the item array and the dictionary, then stops the background load if
    /// it is still running.
    /// </summary>
    protected void OnDestroyCommon()
    {
        if (m_statsItem != null)
        {
            System.Array.Clear(m_statsItem, 0, m_statsItem.Length);
            m_statsItem = null;
        }

        if (m_statsItemsById != null)
        {
            m_statsItemsById.Clear();
            m_statsItemsById = null;
        }

        if (m_loadAsyncCoroutine != null)
        {
            StopCoroutine(m_loadAsyncCoroutine);
            m_loadAsyncCoroutine = null;
        }
    }

    void Awake()
    {
        // Awake does not call Init, so the ID dictionary stays null until Init is called.
        m_loadAsyncCoroutine = LoadStatsAsync();
        StartCoroutine(m_loadAsyncCoroutine);
    }
    #endregion

    public virtual void Init()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }

        if (!m_wasInit)
        {
            m_wasInit = true;

            int itemsCnt = m_statsItem.Length;
            m_statsItemsById = new Dictionary<int, REStatsItem>(itemsCnt);
            for (int i = 0; i < itemsCnt; ++i)
            {
                // Dictionary.Add throws on a duplicate m_id, so every item needs a distinct ID.
                m_statsItemsById.Add(m_statsItem[i].m_id, m_statsItem[i]);
            }
        }
    }

    #region Save & Load Functions

    public void LoadStats()
    {
        // Stop Loading
        if (m_loadAsyncCoroutine != null)
        {
            StopCoroutine(m_loadAsyncCoroutine);
            m_loadAsyncCoroutine = null;
        }

        // Skips items the background pass already loaded, after stopping that pass so the two
        // cannot overlap.
        for(int i = m_statsItem.Length - 1 ; i > -1 ; --i)
        {
            if(!m_statsItem[i].m_wasStatsChecked)
            {
                m_statsItem[i].LoadStatsValue();
            }
        }
    }

    public IEnumerator LoadStatsAsync()
    {
        for (int i = m_statsItem.Length - 1; i > -1; --i)
        {
            if (!m_statsItem[i].m_wasStatsChecked)
            {
                m_statsItem[i].LoadStatsValue();
                // Yields only after an item was actually loaded.
                yield return null;
            }
        }
    }

    public int GetStatsValue(int statsId)
    {
        // An unknown ID throws KeyNotFoundException, as it does in the Set and Add methods below.
        return m_statsItemsById[statsId].GetStatsValue();
    }

    public void SetStatsNewValue(int statsId, int statsValue)
    {
        m_statsItemsById[statsId].SetStatsValue(statsValue);
    }

    public void AddStatsValue(int statsId, int addedValue)
    {
        m_statsItemsById[statsId].AddValue(addedValue);
    }
    #endregion

    #region Get Functions
    public REStatsItem[] StatsItems
    {
        get { return m_statsItem; }
    }

    public int GetStatsItemsCnt()
    {
        return m_statsItem.Length;
    }
    #endregion

    #region Game Events
    public virtual void OnGameEnd()
    {

    }

    public virtual int GetBestScore()
    {
        return 0;
    }

    public virtual int GetGamesCnt()
    {
        return 0;
    }

    public virtual int GetGameTime()
    {
        return 0;
    }

    public virtual void OnWorldUnlocked()
    {
        
    }

    public virtual void OnPowerUnlocked()
    {
        
    }

    public virtual void OnSkinUnlocked()
    {
        
    }
    #endregion

    public void ReadSaves(StringBuilder savesStringBuilder)
    {
        int statsItemLength = m_statsItem.Length;
        // Uses the same layout as REShopManager.ReadSaves: a header line, a key line and a value
        // line per item, then a closing line. GetStatsValue loads any item that has not been read
        // yet.
        savesStringBuilder.Append("<!stats>\n");
        for (int i = 0; i < statsItemLength; ++i)
        {
            savesStringBuilder.Append(m_statsItem[i].SaveKey).Append('\n')
                              .Append(m_statsItem[i].GetStatsValue()).Append('\n');
        }
        savesStringBuilder.Append("</Stats>\n");
    }

    public void WriteSaves(string[] saves)
    {
        int savesLength = saves.Length;
        if (savesLength < 3)
        {
            return;
        }

        int value = 0;
        int statsIdx = 0;
        // Pairs map to items by position, so the input must not hold more pairs than there are
        // items, and must list them in the order ReadSaves wrote them.
        for (int i = 1; i < savesLength - 1; i += 2)
        {
            if (int.TryParse(saves[i + 1], out value))
            {
                PlayerPrefs.SetInt(saves[i], value);
                m_statsItem[statsIdx].m_currentValue = value;
                // Marked as checked so later reads use this value without reloading it from
                // PlayerPrefs.
                m_statsItem[statsIdx].m_wasStatsChecked = true;
            }
            statsIdx++;
        }
    }

    public bool IsInit
    {
        get { return m_wasInit; }
    }
}
