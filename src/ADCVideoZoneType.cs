using UnityEngine;

//Type of video zone
public enum ADCVideoZoneType
{
	/// <summary>
	/// None is 0, the default for a zoneType field that was never set.
	/// </summary>
	None,
	Interstitial,
	/// <summary>
	/// Videos in this zone grant the player an in-game reward for watching.
	/// </summary>
	V4VC
}
