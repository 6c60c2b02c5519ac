/*
 * Menu-side tutorial store built as a scene singleton on the shared completion logic. It launches
 * a menu tutorial only if that tutorial is not completed yet and every prerequisite ID in its list
 * is. It reads and writes its saves under the section name "menuTuto".
 */
using UnityEngine;
using System.Text;

public class REMenuTutorialManager : REITutorialManager
{
	protected static REMenuTutorialManager s_instance;
	/// <summary>
	/// When no instance registered itself in Awake, falls back to a scene search and caches what it
	/// finds.
	/// </summary>
	public static REMenuTutorialManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = (REMenuTutorialManager)FindObjectOfType(typeof(REMenuTutorialManager));
			}
			return s_instance;
		}
		set
		{
			s_instance = value;
		}
	}

	private void Awake()
	{
		// The first instance to wake keeps the slot; later ones leave it unchanged.
		if (s_instance==null)
		{
			s_instance=this;
		}
	}

	public bool TryLaunchMenuTutorial(int tutorialId)
	{
		if(WasTutorialCompleted(tutorialId))
		{
			return false;
		}

		RETutorialPanelInfo panelInfo = Singleton<REResourcesManager>.Instance.m_menuTutorialContents.GetTutorialPanelInfo(tutorialId);
		REMenuTutorialContent templateContent = panelInfo.m_content as REMenuTutorialContent;
		
		// A null prerequisite list means there are no prerequisites; a single prerequisite not yet
		// completed blocks the launch and returns false.
		if(templateContent.m_mustHavePlayedBefore != null)
		{
			for(int i = templateContent.m_mustHavePlayedBefore.Length - 1; i>-1; --i)
			{
				if(!WasTutorialCompleted(templateContent.m_mustHavePlayedBefore[i]))
				{
					return false;
				}
			}
		}

		// The panel gets a copy of the template prefab, with the ID set so the panel can mark that
		// tutorial completed when it hides.
		GameObject contentGo = Instantiate(panelInfo.m_content.gameObject);
		REMenuTutorialContent content = contentGo.GetComponent<REMenuTutorialContent>();
		content.m_tutoId = tutorialId;

		// Uses the in-game UI manager when it exists, and the menu manager otherwise.
		if(Singleton<REIInGameUIManager>.Instance != null)
		{
			Singleton<REIInGameUIManager>.Instance.DisplayMenuTutorialPanel(panelInfo, content, null);
		}
		else
		{
			Singleton<REMenuManager>.Instance.DisplayMenuTutorialPanel(panelInfo, content, null);
		}

		return true;
	}


	public void ReadSaves(StringBuilder savesStringBuilder)
	{
		ReadSaves("menuTuto", savesStringBuilder);
	}
		
	public void WriteSaves(string[] saves)
	{
		WriteSaves("menuTuto", saves);
	}
}
