using UnityEngine;

#region UNITY_CUSTOM
namespace UnityCustom.Social
{
	/// <summary>
	/// Struct that holds the settings for a particular platform
	/// </summary>
	[System.Serializable]
	public struct PlatformSpecificSettings
	{
		/// <value>Tells if to use the social networking capabilities on this platform</value>
		public bool m_useSocialNetwork;
		/// <value>tells if to save progress in the cloud</value>
		public bool m_useCloudSave;
	}
}
#endregion //UNITY_CUSTOM
