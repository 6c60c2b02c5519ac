/*
 * Pooled shop entry that fills its texts, sprites and buy button from a shop item. InitShopItem
 * activates the entry and builds localized titles through InitShopItemLocalizedTexts. It then
 * picks a real-money layout with the price only and the toggle hidden, or an in-game currency
 * layout with the currency icon and a toggle showing whether the item was bought. A store price
 * given through SetInAppItemPrice replaces the item's own Price until ResetObject clears it.
 * OnItemBought refreshes the button after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCustom.Localization;
using UnityCustom.InAppPurchase;
using System;

public class ARShopMenuItem : ARUnlockableMenuItem 
{
	[NonSerialized] private REShopItem m_shopItem;

	[HeaderAttribute("Shop specific")]
	[SerializeField] private Text m_imageSubText = null;
	[SerializeField] private Outline m_imageSubTextOutline = null;
	/// <summary>
	/// Store-provided price text; empty means none has been received, so the item's Price is shown
	/// instead.
	/// </summary>
	private string m_inAppItemPriceString = string.Empty;

    void OnDestroy()
    {
        OnDestroyCommon();
		m_shopItem = null;
    }
	
	/////////////////////
	//Poolables
	public override void ResetObject()
	{
		// Returning to the pool detaches the entry from its menu and deactivates it.
		transform.SetParent(null, false);
		gameObject.SetActive(false);
		// The store price belongs to the item shown, not to the pooled entry.
		m_inAppItemPriceString = string.Empty;
	}
	
	public void InitShopItem(Sprite buttonSprite, Sprite mainIconSprite, REShopItem shopItem, bool wasBought, int buyButtonSubtextID, int levelStringID, int powerLevel, REShopManager.ShopItemFamilyCategory category)
	{
		m_shopItem = shopItem;
		gameObject.SetActive(true);
		LocalizationManager localizationManager = LocalizationManager.Instance;
		
		InitShopItemLocalizedTexts(localizationManager, levelStringID, powerLevel, category);
		
		// color
		m_itemTitleText.ChangeTextColor(shopItem.TitleColor);

		// text on image
		if (shopItem.DisplayImageSubtitle)
		{
			m_imageSubText.text = shopItem.GetImageSubtitleText();
			m_imageSubTextOutline.effectColor = shopItem.ImageTextColor;
		}
		else
		{
			m_imageSubText.text = string.Empty;
		}

		// sprites
		m_button.image.sprite = buttonSprite;
		m_mainIcon.sprite = mainIconSprite;
		
		m_buttonSubText.RefreshText(buyButtonSubtextID);
		
		// each itemFamily element has specific properties
		if (shopItem.NeedsRealMoney)
		{
			m_buttonIcon.enabled = false;
			m_toggleButton.enabled = false;
			
			// A price set earlier through SetInAppItemPrice survives re-initialization of this
			// entry until ResetObject clears it.
			if (string.IsNullOrEmpty(m_inAppItemPriceString))
			{
				m_buttonMainText.text = shopItem.Price.ToString();
			}
			else
			{
				m_buttonMainText.text = m_inAppItemPriceString;
			}

			m_toggleButton.Hide();
		}
		else
		{
			m_buttonIcon.enabled = true;
			m_toggleButton.Display();
			// State 1 marks a bought item, state 0 one not yet bought.
			m_toggleButton.SetState((wasBought) ? 1 : 0);
			m_buttonIcon.sprite = REMenuManager.Instance.m_ingameMoneySymbol;
			m_buttonMainText.text = shopItem.Price.ToString();
		}
	}

	public void InitShopItemLocalizedTexts(LocalizationManager localizationManager, int levelStringID, int powerLevel, REShopManager.ShopItemFamilyCategory category, Font newFont = null)
	{
		if(newFont != null)
		{
			m_itemTitleText.TryChangeFont(newFont);
		}
		
		// title
		if(category == REShopManager.ShopItemFamilyCategory.POWER)
		{
			// For POWER items the title is the localized title followed by the level string. With
			// a TitleId of -1 or less, the title text is left unchanged.
			if(m_shopItem.TitleId > -1)
			{
				System.Text.StringBuilder sb = REGameManager.GetStringBuilder();
				sb.Append(localizationManager.GetString(m_shopItem.TitleId));
				// Replace runs on the whole builder, so every § in both the title and the level
				// string becomes the one-based level: powerLevel 0 shows 1, powerLevel 2 shows 3.
				sb.Append(localizationManager.GetString(levelStringID)).Replace("§", (powerLevel + 1).ToString());
				
				m_itemTitleText.RefreshText(sb.ToString(), false);
			}
		}
		else
		{
			m_itemTitleText.RefreshText(m_shopItem.TitleId);
		}
		
		// subtitle
		if (m_shopItem.SubTitleId > -1)
		{
			// The new font is applied to the subtitle only when the item has a subtitle.
			if(newFont != null)
			{
				m_itemSubtitleText.TryChangeFont(newFont);
			}
			
			if (m_shopItem.m_useSubtitleStringReplacement)
			{
				System.Text.StringBuilder sb = REGameManager.GetStringBuilder();
				sb.Append(localizationManager.GetString(m_shopItem.SubTitleId));
				
				if(!string.IsNullOrEmpty(m_shopItem.m_stringReplacedValue))
				{
					// Every occurrence of the marker string in the localized subtitle becomes the
					// item's Value, e.g. with Value 50 each marker turns into 50.
					sb.Replace(m_shopItem.m_stringReplacedValue, m_shopItem.Value.ToString());
				}
				
				if(m_shopItem.m_additionalStringsToReplace.Length != 0)
				{
					// Additional replacements run from last to first on the same builder, after
					// the Value replacement.
					for(int i = m_shopItem.m_additionalStringsToReplace.Length - 1; i > -1; i--)
					{
						m_shopItem.m_additionalStringsToReplace[i].ReplaceCharacters(sb);
					}
				}
				
				m_itemSubtitleText.RefreshText(sb.ToString(), false);		
			}
			else
			{
				m_itemSubtitleText.RefreshText(m_shopItem.SubTitleId);
			}			
		}
	}

	public void OnClick()
	{
		(REMenuManager.Instance as ARMenuManager).TryBuyShopItem(this);
	}

	public void OnItemBought(Sprite buttonSprite, int buyButtonSubtextID)
	{
		m_button.image.sprite = buttonSprite;
		m_buttonSubText.RefreshText(buyButtonSubtextID);
		
		// Only in-game currency items show the toggle, so real-money items skip setting its state.
		if(!m_shopItem.NeedsRealMoney)
		{
			m_toggleButton.SetState(1);
		}
	}

	public void SetInAppItemPrice(string priceText)
	{
		m_inAppItemPriceString = priceText;
		// Updates the visible text at once and stores it for later InitShopItem calls, so the
		// price applies whether it arrives before or after initialization.
		m_buttonMainText.text = m_inAppItemPriceString;
	}
	
	public REShopItem ShopItem
	{
		get{ return m_shopItem;}
	}
}
