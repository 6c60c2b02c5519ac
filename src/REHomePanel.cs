using UnityEngine;

/// <summary>
/// Home menu panel; it always stays as the first entry of the menu navigation history.
/// </summary>
public class REHomePanel : REPanel
{
	/// <summary>
	/// Called when play button is clicked
	/// </summary>
	public void OnPlayGameClick()
	{
		bool baseScenePlayed = REMenuManager.Instance.PlayGame();

		if (baseScenePlayed)
		{
			REUISoundsManager.Instance.PlayClickOkSound();
		}
	}
}
