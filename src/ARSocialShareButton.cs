/*
 * A share button. The Interactable setter shows or hides the subtitle and money icon together with
 * the button's interactable flag. A click sends the configured feed post through the social
 * networks manager, but only when Facebook is selected, so a Google Plus button does nothing on
 * click. The result comes back to OnFeedCompleted, which opens the share error confirmation popup
 * on failure.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCustom.Social;

public class ARSocialShareButton : MonoBehaviour 
{

	#region UI

	[SerializeField]
	private Button m_button;
	[SerializeField]
	private Text m_shareSubtitleText;
	[SerializeField]
	private Color m_possibleShareColor;
	[SerializeField]
	private Color m_waitForShareColor;
	[SerializeField]
	private Image m_moneyIcon;
	#endregion

	/// <summary>
	/// The post a Facebook share button sends.
	/// </summary>
	[SerializeField]
	private FacebookFeedInteractionInfos m_feedInfos;

	public enum SocialNetwork
	{
		FACEBOOK,
		GOOGLE_PLUS
	}

	/// <summary>
	/// Chosen in the inspector and read on every click.
	/// </summary>
	public SocialNetwork m_networkUsed;

	#region MonoBehaviour Callbacks
	void OnDestroy()
	{
		m_button = null;
		m_shareSubtitleText = null;
		m_moneyIcon = null;
	}

	public bool Interactable
	{
		set
		{
			// The subtitle and money icon are optional, so each is null-checked before it is
			// toggled.
			if (!value)
			{
				if (m_shareSubtitleText != null)
				{
					m_shareSubtitleText.enabled = false;
				}
				if (m_moneyIcon != null)
				{
					m_moneyIcon.enabled = false;
				}
			}
			else
			{
				if (m_shareSubtitleText != null)
				{
					m_shareSubtitleText.enabled = true;
				}
				if (m_moneyIcon != null)
				{
					m_moneyIcon.enabled = true;
				}
			}
			m_button.interactable = value;
		}
	}

	/// <summary>
	/// Posts on Facebook; a failed post shows the share error popup.
	/// </summary>
	public void OnShareClicked()
	{
		if (m_networkUsed == SocialNetwork.FACEBOOK)
		{
			SocialNetworksManager.Instance.SendFacebookFeed(m_feedInfos, OnFeedCompleted);
		}
	}

	/// <summary>
	/// A successful post needs no further action here.
	/// </summary>
	private void OnFeedCompleted(bool success)
	{
		if (!success)
		{
			(Singleton<REMenuManager>.Instance as ARMenuManager).DisplayConfirmationPopup(ARMenuManager.ConfirmationPopupType.DEFAULT, (int)ARConfirmationPopup.Configurations.FACEBOOK_SHARE_ERROR, null, null);
		}
	}


	#endregion
}
