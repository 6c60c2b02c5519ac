using System;

#region UNITY_CUSTOM
namespace UnityCustom.Localization
{
	/// <summary>
	/// Struct representing (Identifier->Message) coupling
	/// </summary>
	[Serializable]
	public struct StringInfo 
	{
		/// <summary>
		/// Numeric key under which the translated message below is looked up.
		/// </summary>
		public int m_id;
		/// <summary>
		/// Translated message text for this id.
		/// </summary>
		public string m_string;
	}
}
#endregion //UNITY_CUSTOM
