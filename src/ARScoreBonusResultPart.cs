/*
 * Shows a bonus line: Display activates the object, refreshes the localized label from its
 * configured string ID, then adds the given text.
 */
using UnityEngine;
using UnityCustom.Localization;

public class ARScoreBonusResultPart : MonoBehaviour
{
	#region Inspector
	[SerializeField]
	private LocalizedUIText m_bonusText;
	[SerializeField, StringID]
	private int m_textID;
	#endregion

	void OnDestroy()
	{
		m_bonusText = null;
	}

	public void Display(string text)
	{
		gameObject.SetActive(true);
		m_bonusText.ForceRefreshText(m_textID);
		m_bonusText.AddText(text);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
