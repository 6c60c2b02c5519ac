using System;

using UnityEngine;

using UnityCustom.ResourcesManagement.Factories;

/// <summary>
/// Per-part config. m_materialsPerLandscape and m_fxInfos are indexed in parallel with the mesh
/// configs and the part's fx slots.
/// </summary>
public class REGroundBlockAdditionalPartConfig : BaseFactoryConfig 
{
	[System.Serializable]
	public struct FxInfo
	{
		public bool m_useFx;
	}

    #region Public/protected fields
    /// <summary>
	/// The variant. Role: changing bushes' colour to match landscape
	/// </summary>
	[Header("Additional block")]
	public int m_variant;

	/// <summary>
	/// The materials per landscape.
	/// </summary>
	[Header("Rendering")]
	public RELandscapeRelativeMaterials[] m_materialsPerLandscape;
	#endregion

	#region Public/protected fields
	/// <summary>
	/// The fx infos.
	/// </summary>
	public FxInfo[] m_fxInfos;
	#endregion

    #region UnityMethods
    /// <summary>
    /// Destroys this instance.
    /// </summary>
    void OnDestroy()
	{
		DestroyCommon();

        m_fxInfos = null;

		// The array is cleared first and then released when the asset is destroyed.
		if(m_materialsPerLandscape != null)
		{
			Array.Clear(m_materialsPerLandscape, 0, m_materialsPerLandscape.Length);
			m_materialsPerLandscape = null;
		}
	}
	#endregion
}
