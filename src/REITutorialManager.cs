/*
 * Keeps a per-ID record of which tutorials are done, stored in PlayerPrefs as integers under the
 * key prefix followed by the ID. After the first read of an ID, its flag is also cached in a
 * dictionary. Reads go through WasTutorialCompleted, which fills the cache lazily; writes set the
 * PlayerPrefs value, save, and update the cache. The bulk reset and complete-all routines cover
 * IDs 0 to the count minus one, and they update the cache only if it already exists. ReadSaves and
 * WriteSaves turn those entries into and from a line-based text form, which subclasses use with
 * their own section name.
 */
using UnityEngine;
using System.Text;

public abstract class REITutorialManager : MonoBehaviour
{
    [SerializeField]
    [Header("In game Tutorials Saves")]
    protected string m_tutorialStatusMainKey = "Tuto-";
    [SerializeField]
    protected int m_tutorialsCnt = 20;
    
    /// <summary>
    /// Cache of completion flags by ID. It is null until a read or write creates it, and
    /// OnDestroyCommon clears it and drops it.
    /// </summary>
    protected System.Collections.Generic.Dictionary<int, bool> m_tutorialsAchievementStatus;

    protected void OnDestroyCommon()
    {
        if(m_tutorialsAchievementStatus!=null)
        {
            m_tutorialsAchievementStatus.Clear();
            m_tutorialsAchievementStatus = null;
        }
    }

    private void OnDestroy()
    {
        OnDestroyCommon();
    }

    public bool WasTutorialCompleted(int tutorialID)
    {
        if (m_tutorialsAchievementStatus == null) 
        {
            m_tutorialsAchievementStatus = new System.Collections.Generic.Dictionary<int, bool>(m_tutorialsCnt);
        }

        bool wasCompleted = false;

        // A missing PlayerPrefs key reads as 0, so an ID never saved counts as not completed; the
        // result is cached so later calls skip PlayerPrefs.
        if (!m_tutorialsAchievementStatus.ContainsKey(tutorialID))
        {
            int completionValue = PlayerPrefs.GetInt(m_tutorialStatusMainKey + tutorialID);
            wasCompleted = (completionValue != 0);
            m_tutorialsAchievementStatus.Add(tutorialID, wasCompleted);
        } 
        else
        {
            wasCompleted = m_tutorialsAchievementStatus[tutorialID];
        }

        return wasCompleted;
    }

    public void OnTutorialCompleted(int tutorialID)
    {
        if (m_tutorialsAchievementStatus == null)
        {
            m_tutorialsAchievementStatus = new System.Collections.Generic.Dictionary<int, bool>(m_tutorialsCnt);
        }

        PlayerPrefs.SetInt(m_tutorialStatusMainKey + tutorialID, 1);
        PlayerPrefs.Save();
        // Indexer assignment rather than Add, so an ID that is already cached is overwritten
        // instead of throwing.
        m_tutorialsAchievementStatus[tutorialID] = true;
    }

    public void ResetAllTutorials()
    {
        for (int i = 0; i < m_tutorialsCnt; i++)
        {
            PlayerPrefs.SetInt(m_tutorialStatusMainKey + i, 0);
            if (m_tutorialsAchievementStatus!=null)
            {
                // The indexer also adds IDs that were not cached yet.
                m_tutorialsAchievementStatus[i] = false;
            }
        }
        PlayerPrefs.Save();
    }

    public virtual void CompleteAllTutorials()
    {
        for (int i = 0; i < m_tutorialsCnt; i++)
        {
            PlayerPrefs.SetInt(m_tutorialStatusMainKey + i, 1);
            if (m_tutorialsAchievementStatus!=null)
            {
                m_tutorialsAchievementStatus[i] = true;
            }
        }
        PlayerPrefs.Save();
    }

	protected void ReadSaves(string mainKey, StringBuilder savesStringBuilder)
	{
		// Writes an opening tag line, then a key line and a value line for each ID, then a closing
		// tag line. With mainKey "menuTuto" and a count of 2 the lines are <!menuTuto>, Tuto-0, 0,
		// Tuto-1, 1, </menuTuto>.
		savesStringBuilder.Append("<!").Append(mainKey).Append(">\n");
		{
			int count = m_tutorialsCnt;
			for (int i = 0; i < count; ++i)
			{
				string key = m_tutorialStatusMainKey + i;
				savesStringBuilder.Append(key).Append('\n').Append(PlayerPrefs.GetInt(key)).Append('\n');
			}
		}
		savesStringBuilder.Append("</").Append(mainKey).Append(">\n");
	}
	
	protected void WriteSaves(string mainKey, string[] saves)
	{
		// Expects the lines of one section as ReadSaves writes them: index 0 is the opening tag,
		// then key/value pairs, and the last entry is the closing tag. Fewer than three entries
		// therefore holds no pair.
		int count = saves.Length;
		if (count < 3)
		{
			return;
		}
		// Takes the closing tag out of the bound. With six entries (tag, two pairs, tag) count
		// becomes 5, and the loop reads the pairs at 1-2 and 3-4.
		count--;

		int value;
		for (int i = 1; i < count; i += 2)
		{
			// A value that does not parse as an integer is skipped, and the stored value stays as
			// it was.
			if (int.TryParse(saves[i + 1], out value))
			{
				PlayerPrefs.SetInt(saves[i], value);
			}
		}
	}
}
