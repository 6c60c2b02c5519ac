/*
 * Shows a confirmation dialog whose title, subtitle, button texts and cancel-button visibility
 * come from one of several serialized configurations, chosen by index when Display is called.
 * Display also stores the validate and cancel callbacks. The button handlers OnValidateClicked and
 * OnCancelClicked invoke whichever callback is stored, then hide the popup and play the click
 * sound. OnDestroy clears every reference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using UnityCustom.Localization;

public class REConfirmationPopup : REPanel
{
	[Serializable]
	public class PopupConfiguration
	{
		/// <summary>
		/// Each ID is a localized string identifier passed to RefreshText on the matching text
		/// component.
		/// </summary>
		[StringID] public int m_titleTextID;
		/// <summary>
		/// A value of -1 or lower means the configuration has no subtitle; see Display.
		/// </summary>
		[StringID] public int m_subtitleTextID;
		[StringID] public int m_validateTextID;
		[StringID] public int m_cancelTextID;

		/// <summary>
		/// When false, Display deactivates the cancel button and leaves the stored cancel callback
		/// untouched.
		/// </summary>
		public bool m_useCancelButton = true;
	}

	[SerializeField] [Header("Confirmation Popup")] protected LayoutElement m_subTitleLayoutElement;
	[SerializeField] protected LocalizedUIText m_titleText;
	[SerializeField] protected LocalizedUIText m_subtitleText;
	[SerializeField] protected LocalizedUIText m_validateButonText;
	[SerializeField] protected LocalizedUIText m_cancelButtonText;
	[SerializeField] private Button m_cancelButton;

	[SerializeField] [Header("Configurations")] protected PopupConfiguration[] m_configurations;
	/// <summary>
	/// The minimum height given to the subtitle layout element when a subtitle is shown; 0 is used
	/// otherwise.
	/// </summary>
	[SerializeField] protected float m_subtitleHeightForText = 180f;

	public delegate void OnButtonClickedDelegate();
	protected OnButtonClickedDelegate m_onValidateClickDelegate;
	protected OnButtonClickedDelegate m_onCancelClickDelegate;

	void OnDestroy()
	{
		m_subTitleLayoutElement = null;
		m_titleText = null;
		m_subtitleText = null;
		m_validateButonText = null;
		m_cancelButtonText = null;

		if (m_configurations != null)
		{
			Array.Clear(m_configurations, 0, m_configurations.Length);
			m_configurations = null;
		}
		m_onValidateClickDelegate = null;
		m_onCancelClickDelegate = null;

		m_cancelButton = null;
	}

	/// <summary>
	/// Displays this popup using the configuration at the given index
	/// </summary>
	public void Display(int displayType, int configurationIdx, OnButtonClickedDelegate onValidateClickedDelegate, OnButtonClickedDelegate onCancelClickedDelegate = null)
	{
		// In order to avoid taking textes by ID index each time, we put this inside an array
		PopupConfiguration configuration = m_configurations[configurationIdx];

		// Titles
		m_titleText.RefreshText(configuration.m_titleTextID);

		// For example, ID -1 sets minHeight to 0 and leaves the subtitle text as it was, while ID
		// 12 sets minHeight to m_subtitleHeightForText (180 by default) and loads string 12.
		if (configuration.m_subtitleTextID > -1)
		{
			m_subTitleLayoutElement.minHeight = m_subtitleHeightForText;
			m_subtitleText.RefreshText(configuration.m_subtitleTextID);
		}
		else
		{
			m_subTitleLayoutElement.minHeight = 0f;
		}

		// Validate/calcel
		m_validateButonText.RefreshText(configuration.m_validateTextID);
		// The callback is replaced on every call, null included, so a validate callback from an
		// earlier display is not kept.
		m_onValidateClickDelegate = onValidateClickedDelegate;

		if (configuration.m_useCancelButton)
		{
			m_cancelButton.gameObject.SetActive(true);
			m_cancelButtonText.RefreshText(configuration.m_cancelTextID);
			m_onCancelClickDelegate = onCancelClickedDelegate;
		}
		else
		{
			m_cancelButton.gameObject.SetActive(false);
		}

		// The base display runs last, after every text and callback has been set.
		Display(displayType);
	}

	/// <summary>
	/// Fired when user clicks ok (attached to the OK button)
	/// </summary>
	public void OnValidateClicked()
	{
		// The callback runs before Hide, so its code executes before the popup starts hiding.
		if (m_onValidateClickDelegate != null)
		{
			m_onValidateClickDelegate();
		}

		Hide();

		// SOUND
		REUISoundsManager.Instance.PlayClickOkSound();
	}

	/// <summary>
	/// Fired when user clicks cancel (attached to the cancel button)
	/// </summary>
	public void OnCancelClicked()
	{
		// Cancel also plays the OK click sound after hiding.
		if (m_onCancelClickDelegate != null)
		{
			m_onCancelClickDelegate();
		}

		Hide();

		// SOUND
		REUISoundsManager.Instance.PlayClickOkSound();
	}
}
