/*
 * Lists the popup setups; the menu panel casts one to int to pick the popup.
 */
using UnityEngine;

public class ARConfirmationPopup : REConfirmationPopup
{
	public enum Configurations
	{
		QUIT_GAME,
		AD_ERROR,
		IN_APP_ERROR_NO_CHARGE,
		CLOUD_SAVE_RESTART,
		FACBOOK_LOGIN_ERROR,
		GOOGLE_LOGIN_ERROR,
		FACEBOOK_SHARE_ERROR,
		GAMECENTER_CONNECTION_ERROR
	}
}
