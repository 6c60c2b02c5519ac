using UnityEngine;

/// <summary>
/// Pairs an ad-network zone id with how that zone is used. A new instance starts with zoneId empty
/// and zoneType None until set.
/// </summary>
public class ADCVideoZone
{
	public ADCVideoZoneType zoneType; //type of video zone
	public string zoneId = string.Empty; //corresponding zone id

	/// <summary>
	/// Setup the object infos
	/// </summary>
	/// <param name="newZoneId"> The zone id</param>
	/// <param name="newVideoZoneType"> The zone type</param>
	public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		// The id is stored as given, so null or empty is kept.
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}
