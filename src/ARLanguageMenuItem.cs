/*
 * Menu item that lets the player pick a language. A click parses the button's language string and
 * stores the result in the player settings. It then asks the localization manager to switch
 * language and moves a highlight background onto the matching button. Init places the highlight
 * for a given language without changing any setting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCustom.Localization;

public class ARLanguageMenuItem : ARMenuItem 
{
	[System.Serializable]
	public struct LanguageButtonInfos
	{
		public Button m_button;
		public SystemLanguage m_language;
	}

	[HeaderAttribute("Languages UI")]
	[SerializeField] private Image m_chosenLanguageBackground = null;
	[SerializeField] private LanguageButtonInfos[] m_languagesButtons = null;

    void OnDestroy()
    {
        OnDestroyCommon();

        m_chosenLanguageBackground = null;
        m_languagesButtons = null;
    }

	public void Init(SystemLanguage language)
	{
		SetActiveLanguageButton(language);
	}

	public void OnLanguagesPanelClicked(string language)
	{
		REUISoundsManager.Instance.PlayClickOkSound();
		
		ARPlayerSettingsManager settingsManager = REPlayerSettingsManager.Instance as ARPlayerSettingsManager;
		SystemLanguage currentLanguage = settingsManager.GetLanguage();
		SystemLanguage chosenLanguage;
		
		// Nothing happens if the string does not parse or names the language already active, so
		// clicking the current language does not call ChangeLanguage again.
		if(ARPlayerSettingsManager.GetLanguageFromString(language, out chosenLanguage) && currentLanguage != chosenLanguage)
		{
			settingsManager.SetLanguage(chosenLanguage);
			LocalizationManager.Instance.ChangeLanguage();
			SetActiveLanguageButton(chosenLanguage);
		}
	}

	private int GetLanguageButtonIdx(SystemLanguage language)
	{
		// Searches from the end, so if two entries share a language the later one wins; returns -1
		// when none matches.
		for(int i = m_languagesButtons.Length - 1; i > -1; i--)
		{
			if(m_languagesButtons[i].m_language == language)
			{
				return i;
			}
		}
		
		return -1;
	}

	private void SetActiveLanguageButton(SystemLanguage language)
	{
		int buttonIdx = GetLanguageButtonIdx(language);
		
		// A language with no button leaves the highlight where it was.
		if(buttonIdx > -1)
		{
			SetActiveLanguageButton(buttonIdx);
		}
	}

	private void SetActiveLanguageButton(int buttonIdx)
	{
		m_chosenLanguageBackground.transform.localPosition = m_languagesButtons[buttonIdx].m_button.transform.localPosition;
	}
}
