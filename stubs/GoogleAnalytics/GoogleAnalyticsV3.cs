// Stand-in for the Google Analytics plug-in's GoogleAnalyticsV3 tracker: screens and events are printed.
using UnityEngine;

/// <summary>
/// Google Analytics tracker component.
/// </summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogScreen(string title)
	{
		Debug.Log("[Analytics] Screen: " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("[Analytics] Event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}
}
