/*
 * Confirms a completed in-app purchase. Display stores the shop item and then shows the panel
 * through the base display. The OK button plays the click sound and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityCustom.Localization;

public class REInAppPurchaseCompletePopup : REPanel
{
	[SerializeField] [Header("UI")] protected LocalizedUIText m_itemNameText = null;
	[SerializeField] protected Text m_itemDescText = null;
	[SerializeField] protected Image m_itemIcon = null;
	[SerializeField] protected Image m_moneyIcon = null;

	[SerializeField] [Header("Sound")] protected int m_displaySoundId;
	/// <summary>
	/// Set on each Display and not serialized; OnDestroy drops it along with the UI references.
	/// </summary>
	[System.NonSerialized] protected REShopItem m_currentShopItem = null;

	private void OnDestroy()
	{
		OnDestroyCommon();

		m_itemNameText = null;
		m_itemDescText = null;
		m_itemIcon = null;
		m_moneyIcon = null;

		m_currentShopItem = null;
	}

	/// <summary>
	/// Displays this panel displaying the shop item sent in parameter
	/// </summary>
	/// <param name="shopItem"></param>
	public void Display(REShopItem shopItem, int displayType = 0)
	{
		m_currentShopItem = shopItem;

		base.Display(displayType);
	}

	public void OnOkButtonClicked()
	{
		REUISoundsManager.Instance.PlayClickOkSound();

		Hide();
	}
}
