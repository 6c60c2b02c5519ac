#region UNITY_CUSTOM
using System;

namespace UnityCustom.ResourcesManagement.Factories
{
	/// <summary>
	/// Struct that represents an object resource factory info
	/// </summary>
	[Serializable]
	public struct FactoryInfo
	{
		#region Properties
		/// <summary>
		/// Id of the factory's object type
		/// </summary>
		public int factoryID;
		/// <summary>
		/// Object factory instance
		/// </summary>
		public IResourceFactory factory;
		#endregion	
	}
}
#endregion // UNITY_CUSTOM
