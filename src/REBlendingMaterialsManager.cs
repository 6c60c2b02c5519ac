/*
 * Drives a shader float on registered materials with the sine of an accumulated time value, so
 * each activated material pulses between -1 and 1. ActivateMaterial resolves an entry's material
 * and property ID and marks the entry, and UpdateManager then advances every marked entry by the
 * frame time.
 */
using UnityEngine;
using System;

public class REBlendingMaterialsManager : Singleton<REBlendingMaterialsManager>
{
	void OnDestroy()
	{
		if (m_blendMaterials != null)
		{
			Array.Clear(m_blendMaterials, 0, m_blendMaterials.Length);
			m_blendMaterials = null;
		}
	}
	
	void Awake()
	{
		// Only the first instance registers itself as the singleton; a later one leaves the
		// existing instance in place.
		if (Singleton<REBlendingMaterialsManager>.s_instance == null)
		{
			Singleton<REBlendingMaterialsManager>.s_instance = this;
		}
	}
	
	[Serializable]
	public class MaterialResourceInfo
	{
		public int m_materialID;
		public Material m_loadedMaterial;
		
		public float m_blendingSpeed = 1f;
		
		public string m_parameterName = "_BlendValue";
		
		[NonSerialized]
		public float m_lastBlendingCoef = 0;
		
		[NonSerialized]
		public bool m_mustBlend = false;
		
		[NonSerialized]
		public int m_nameID = -1;
	};
	
	public MaterialResourceInfo[] m_blendMaterials;
	
	/// <summary>
	/// Every entry with this ID is activated, not just the first. A passed material is used only if
	/// the entry has none yet.
	/// </summary>
	public void ActivateMaterial(int materialID, Material loadedMaterial = null)
	{
		for (int i = 0, count = m_blendMaterials.Length; i < count; ++i)
		{
			if (m_blendMaterials[i].m_materialID == materialID)
			{
				m_blendMaterials[i].m_mustBlend = true;
				
				if (m_blendMaterials[i].m_loadedMaterial == null)
				{
					if (loadedMaterial == null)
					{
						m_blendMaterials[i].m_loadedMaterial = Singleton<RELevelMaterialsManager>.Instance.GetLevelMaterialById(m_blendMaterials[i].m_materialID);
					}
					else
					{
						m_blendMaterials[i].m_loadedMaterial = loadedMaterial;
					}
				}
				
				m_blendMaterials[i].m_nameID = Shader.PropertyToID(m_blendMaterials[i].m_parameterName);
			}
		}
	}
	
	public void UpdateManager()
	{
		float deltaTime = Time.deltaTime;
		
		for (int i = 0; i < m_blendMaterials.Length; ++i)
		{
			if (m_blendMaterials[i].m_mustBlend)
			{
				// mise à jour du blending:
				m_blendMaterials[i].m_lastBlendingCoef += deltaTime * m_blendMaterials[i].m_blendingSpeed;
				// Example: speed 2 at 60 fps adds about 0.033 per frame, reaching sin(1) ≈ 0.84
				// after half a second; the cycle repeats every π seconds.
				m_blendMaterials[i].m_loadedMaterial.SetFloat(m_blendMaterials[i].m_nameID, Mathf.Sin(m_blendMaterials[i].m_lastBlendingCoef));
			}
		}
	}
}
