/*
 * Animates a four-vertex shadow quad. The quad follows a smoothed normal, is scaled from its
 * starting scale, and can wipe away or back in horizontally by sliding one edge's vertices and UVs
 * over several frames. Clip and UnClip pick the direction and restart the wipe, UpdateShadow
 * advances it each call, and ResetMesh restores the original quad. Init must run first, because it
 * caches the mesh and the default geometry that the other methods write back.
 */
using UnityEngine;
using System;

public class REShadowPlane : MonoBehaviour
{
	#region Inits
	void OnDestroy()
	{
		m_renderer = null;
		m_defaultUVs = null;
		m_defaultVertices = null;
	}

	public void Init(Vector3 defaultNormal)
	{
		// Defaults are captured once; later Init calls only restore the mesh to them, so
		// reinitialising never re-reads an already clipped mesh.
		if (m_wasInit == false)
		{
			m_wasInit = true;
			
			m_defaultScale = transform.localScale;
			
			// MeshFilter.mesh returns an instance owned by this renderer, so the vertex and UV
			// edits below do not alter the shared asset.
			m_shadowMesh = m_renderer.GetComponent<MeshFilter>().mesh;
			
			m_defaultUVs = new Vector2[4];
			Array.Copy(m_shadowMesh.uv, m_defaultUVs, 4);
			
			m_defaultVertices = new Vector3[4];
			Array.Copy(m_shadowMesh.vertices, m_defaultVertices, 4);
			
			// init la zone des vertices
			float leftX = float.MaxValue;
			float rightX = float.MinValue;
			float bottomZ = float.MaxValue;
			float topZ = float.MinValue;
			
			for (int i = 0; i < 4; ++i)
			{
				leftX = Mathf.Min(leftX, m_defaultVertices[i].x);
				rightX = Mathf.Max(rightX, m_defaultVertices[i].x);
				bottomZ = Mathf.Min(bottomZ, m_defaultVertices[i].z);
				topZ = Mathf.Max(topZ, m_defaultVertices[i].z);
			}

			// Only xMin, xMax and width of these rects are read later; the quad is measured in x
			// and z.
			m_vertRect = new Rect(leftX, topZ, rightX - leftX, topZ - bottomZ);
			
			// init la zone des UVs
			
			float leftU = float.MaxValue;
			float rightU = float.MinValue;
			float bottomV = float.MaxValue;
			float topV = float.MinValue;
			
			for (int i = 0; i < 4; ++i)
			{
				leftU = Mathf.Min(leftU, m_defaultUVs[i].x);
				rightU = Mathf.Max(rightU, m_defaultUVs[i].x);
				bottomV = Mathf.Min(bottomV, m_defaultUVs[i].y);
				topV = Mathf.Max(topV, m_defaultUVs[i].y);
			}
			
			m_uvRect = new Rect(leftU, topV, rightU - leftU, topV - bottomV);
		}

		transform.up = defaultNormal;
		
		m_clipPct = 0;
		
		m_shadowMesh.vertices = m_defaultVertices;
		m_shadowMesh.uv = m_defaultUVs;
		
		m_clipDirection = 0;
		
		m_lastNormal = defaultNormal;
	}
	#endregion
	
	[SerializeField]
	private float m_normalLerpSpeed = 0.2f; // ATTENTION, ça FUME la fraction du FPS alors UTILE SEULEMENT SI ON BOUGE BEAUCOUP la NORMALE
	
	[SerializeField]
	private float m_clipSpeed = 10f;
	
	/// <summary>
	/// 0 means untouched, 1 means wiping out, and -1 means wiping back in.
	/// </summary>
	[NonSerialized]
	public int m_clipDirection;
	
	private Vector3 m_defaultScale;
	
	// ATTENTION: il faut dans l'INSPECTOR mettre le RENDERER dans le GAMEOBJECT Root
	public Renderer m_renderer;
	
	private Vector3 m_lastNormal;
	
	private Mesh m_shadowMesh;
	private Vector2[] m_defaultUVs;
	private Vector3[] m_defaultVertices;
	
	private Rect m_uvRect;
	private Rect m_vertRect;
	
	private float m_clipPct;
	
	private bool m_wasInit = false;
	
	#region Updates
	public void UpdateShadow(Vector3 newPosition, Vector3 planeNormal, float scaleCoef)
	{
		if (m_clipDirection != 0)
		{
			// m_clipPct is clamped to exactly 1, so the mesh stops being rewritten once the wipe
			// ends. Example: speed 10 with a 0.02 s smoothed delta adds 0.2 per call, finishing in
			// five calls.
			if(m_clipPct != 1)
			{
				
				m_clipPct = Mathf.Min(m_clipPct + (m_clipSpeed * Time.smoothDeltaTime), 1f);
				
				Vector3[] vertArray = m_shadowMesh.vertices;
				Vector2[] uvArray = m_shadowMesh.uv;
				
				if (m_clipDirection == 1)
				{
					// Direction 1 slides vertices 1 and 2 from xMax to xMin as the percentage goes
					// from 0 to 1. Direction -1 moves vertices 0 and 3 over the same range, and
					// the UVs follow in both cases.
					vertArray[1].x = m_vertRect.xMax - (m_vertRect.width * m_clipPct);
					vertArray[2].x = m_vertRect.xMax - (m_vertRect.width * m_clipPct);
					
					uvArray[1].x = m_uvRect.xMax - (m_uvRect.width * m_clipPct);
					uvArray[2].x = m_uvRect.xMax - (m_uvRect.width * m_clipPct);
				}
				else
				{
					vertArray[0].x = m_vertRect.xMin + (m_vertRect.width) * (1f-m_clipPct);
					vertArray[3].x = m_vertRect.xMin + (m_vertRect.width) * (1f-m_clipPct);
					
					uvArray[0].x = m_uvRect.xMin + (m_uvRect.width) * (1f-m_clipPct);
					uvArray[3].x = m_uvRect.xMin + (m_uvRect.width) * (1f-m_clipPct);
				}
				
				m_shadowMesh.vertices = vertArray;
				m_shadowMesh.uv = uvArray;
			}
		}
		
		// At the default speed each call covers 20% of the remaining gap, so the smoothing depends
		// on how often this is called.
		m_lastNormal = Vector3.Lerp(m_lastNormal, planeNormal, m_normalLerpSpeed);
		transform.up = m_lastNormal;
		
		transform.localPosition = newPosition;
		transform.localScale = m_defaultScale * scaleCoef;
	}

	public void Clip()
	{
		// Only a change of direction restarts the wipe, so calling this every frame lets the
		// animation run to completion.
		if (m_clipDirection != 1)
		{
			m_clipDirection = 1;
			
			m_shadowMesh.vertices = m_defaultVertices;
			m_shadowMesh.uv = m_defaultUVs;
			
			m_clipPct = 0;
		}
	}
	
	public void UnClip()
	{
		if (m_clipDirection != -1)
		{
			m_clipDirection = -1;
			
			m_shadowMesh.vertices = m_defaultVertices;
			m_shadowMesh.uv = m_defaultUVs;
			
			m_clipPct = 0;
		}
	}
	
	public void ResetMesh()
	{
		// m_clipPct is left unchanged here; Clip and UnClip reset it to zero before it is used
		// again.
		m_clipDirection = 0;
		
		m_shadowMesh.vertices = m_defaultVertices;
		m_shadowMesh.uv = m_defaultUVs;
	}
	#endregion
}
