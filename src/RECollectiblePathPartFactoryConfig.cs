using UnityCustom.ResourcesManagement.Factories;

/// <summary>
/// Config for path's parts factory
/// </summary>
public class RECollectiblePathPartFactoryConfig : BaseFactoryConfig
{
	#region Public/protected fields
	/// <summary>
	/// The fx ID
	/// </summary>
	public int m_fxID;
	#endregion
}
