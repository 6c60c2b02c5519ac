/*
 * Scrolls the main texture offset of activated materials on each UpdateManager call, either
 * smoothly or snapped to steps, and keeps the accumulated offset wrapped near 0 to 1.
 * ActivateMaterial turns entries on and resolves their material, optionally switching all other
 * entries off. DeactivateMaterial turns entries off without resetting their offset, so a later
 * activation resumes from where it stopped.
 */
using UnityEngine;
using System;

public class RETextureScrollingManager : Singleton<RETextureScrollingManager>
{
	[Serializable]
	public class ScrollingMaterialInfo
	{
		public int m_materialID;
		
		public Material m_loadedScrollingMaterial;
		
		public Vector2 scrollSpeed;
		
		[NonSerialized]
		public Vector2 lastScrollOffset = Vector2.zero;
		
		[NonSerialized]
		public bool m_mustBeScrolled = false;

		public bool m_useSteps = false;

		public Vector2 m_stepsToUse = new Vector2(0.125f, 1f);
	};

	void OnDestroy()
	{
		if (m_scrollingMaterials != null)
		{
			Array.Clear(m_scrollingMaterials, 0, m_scrollingMaterials.Length);
			m_scrollingMaterials = null;
		}
	}
	
	void Awake()
	{
		if (Singleton<RETextureScrollingManager>.s_instance == null)
		{
			Singleton<RETextureScrollingManager>.s_instance = this;
		}
	}
	
	[SerializeField]
	private ScrollingMaterialInfo[] m_scrollingMaterials;
	
	private float m_maxScrollCoef = 1f;
	
	public void ActivateMaterial(int materialID, bool deactivateOthers = false, Material loadedMaterial = null)
	{
		for (int i = 0; i < m_scrollingMaterials.Length; ++i)
		{
			if (m_scrollingMaterials[i].m_materialID == materialID)
			{
				m_scrollingMaterials[i].m_mustBeScrolled = true;
				
				// The material is resolved on every activation, replacing any reference already
				// set on the entry.
				if (loadedMaterial == null) {
					m_scrollingMaterials[i].m_loadedScrollingMaterial = Singleton<RELevelMaterialsManager>.Instance.GetLevelMaterialById(m_scrollingMaterials[i].m_materialID);
				} else {
					m_scrollingMaterials[i].m_loadedScrollingMaterial = loadedMaterial;
				}
			}
			else if (deactivateOthers)
			{
				m_scrollingMaterials[i].m_mustBeScrolled = false;
			}
		}
	}
	
	public void DeactivateMaterial(int materialID)
	{
		for (int i = m_scrollingMaterials.Length - 1; i > -1; --i)
		{
			if (m_scrollingMaterials[i].m_materialID == materialID)
			{
				m_scrollingMaterials[i].m_mustBeScrolled = false;
			}
		}
	}
	
	public void UpdateManager()
	{
		float deltaTime = Time.deltaTime;
		
		for (int i = 0; i < m_scrollingMaterials.Length; ++i)
		{
			if (m_scrollingMaterials[i].m_mustBeScrolled)
			{
				// Example: speed (0.5, 0) at 0.02 s per frame adds 0.01 to x on each call.
				m_scrollingMaterials[i].lastScrollOffset += deltaTime * m_scrollingMaterials[i].scrollSpeed;
				
				// UPDATE: STEPPING MODE
				if (!m_scrollingMaterials[i].m_useSteps)
				{
					m_scrollingMaterials[i].m_loadedScrollingMaterial.mainTextureOffset = m_scrollingMaterials[i].lastScrollOffset;
				}
				else
				{
					// Stepped mode writes the Utils result scaled componentwise by m_stepsToUse,
					// while lastScrollOffset keeps accumulating smoothly underneath.
					Vector2 offset = Utils.FloorVector2(Utils.DivVector2(m_scrollingMaterials[i].lastScrollOffset, m_scrollingMaterials[i].m_stepsToUse));
					offset.Scale(m_scrollingMaterials[i].m_stepsToUse);
					m_scrollingMaterials[i].m_loadedScrollingMaterial.mainTextureOffset = offset;
				}
				
				// Wrapping happens after the material is set and corrects by one period per call;
				// for example, 1.03 becomes 0.03 and -0.02 becomes 0.98.
				if (m_scrollingMaterials[i].lastScrollOffset.x > m_maxScrollCoef)
					m_scrollingMaterials[i].lastScrollOffset.x -= m_maxScrollCoef;
				else if (m_scrollingMaterials[i].lastScrollOffset.x < 0)
					m_scrollingMaterials[i].lastScrollOffset.x += m_maxScrollCoef;
				
				if (m_scrollingMaterials[i].lastScrollOffset.y > m_maxScrollCoef)
					m_scrollingMaterials[i].lastScrollOffset.y -= m_maxScrollCoef;
				else if (m_scrollingMaterials[i].lastScrollOffset.y < 0)
					m_scrollingMaterials[i].lastScrollOffset.y += m_maxScrollCoef;
			}
		}
	}
}
