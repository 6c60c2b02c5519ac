/*
 * Serialized ground block config data. For each mesh, m_materialsPerLandscape holds one family
 * index per material slot: a non-negative index makes the factory use a landscape material, and -1
 * or lower the id-based one. Each part entry gives the part id, whether and under which renderer
 * parent to attach it, and its local position and euler rotation.
 */
using System;
using UnityCustom.ResourcesManagement.Factories;
using UnityEngine;

[System.Serializable]
public class RELandscapeRelativeMaterials
{
	public int[] m_materialsLandscapeFamily;
}

public class REGroundBlockFactoryConfig : BaseFactoryConfig 
{
	[System.Serializable]
	public class AdditionalGroundBlockPartInfo
	{
		public int m_additionalPartId;
		public bool m_attachToBlock;
		public int m_renderersParentToAttachIdx;
		public Vector3 m_position;
		public Vector3 m_rotation;
	}

	#region Public/protected fields
	/// <summary>
	/// The materials per landscape.
	/// </summary>
	[Header("Rendering")]
	public RELandscapeRelativeMaterials[] m_materialsPerLandscape;
	#endregion

	#region Public/protected fields
	/// <summary>
	/// The additional parts info.
	/// </summary>
	[Header("Parts")]
	public AdditionalGroundBlockPartInfo[] m_additionalPartsInfo;
	#endregion

    #region UnityMethods

    /// <summary>
    /// Ons the destroy.
    /// </summary>
    void OnDestroy()
	{
		DestroyCommon();

        m_additionalPartsInfo = null;
	}
	#endregion
}
