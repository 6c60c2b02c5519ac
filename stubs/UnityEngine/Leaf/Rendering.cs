// Stand-in for Unity's rendering types (renderers, meshes, materials, sprites, fonts, cameras, canvases): they hold
// their values only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool m_enabled = true;
		[SerializeField] private Material[] m_materials = new Material[0];

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials.Length == 0)
					m_materials = new Material[1];
				m_materials[0] = value;
			}
		}

		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = (Material[])value.Clone(); } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] private Mesh m_sharedMesh;

		public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_sprite;

		public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
	}

	public class TrailRenderer : Renderer
	{
		[SerializeField] private float m_time = 5f;

		public float time { get { return m_time; } set { m_time = value; } }
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh m_sharedMesh;
		/// <summary>The copy made for this filter by the first read of mesh.</summary>
		private Mesh m_ownMesh;

		public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; } }

		/// <summary>This filter's own mesh: reading it first copies the shared mesh, as Unity does.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_sharedMesh != null && m_sharedMesh != m_ownMesh)
				{
					m_ownMesh = new Mesh { vertices = m_sharedMesh.vertices, uv = m_sharedMesh.uv };
					m_ownMesh.name = m_sharedMesh.name + " Instance";
					m_sharedMesh = m_ownMesh;
				}
				return m_sharedMesh;
			}
			set { m_sharedMesh = m_ownMesh = value; }
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class Mesh : Object
	{
		[SerializeField] private Vector3[] m_vertices = new Vector3[0];
		[SerializeField] private Vector2[] m_uv = new Vector2[0];

		public Mesh() { }

		/// <summary>Copies in and out, as Unity does.</summary>
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }

		/// <summary>Replaces this mesh by the meshes given one after the other, their vertices moved by their matrices when useMatrices.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			foreach (CombineInstance instance in combine)
			{
				foreach (Vector3 v in instance.mesh.m_vertices)
					vertices.Add(useMatrices ? instance.transform.MultiplyPoint3x4(v) : v);
				uv.AddRange(instance.mesh.m_uv);
			}
			m_vertices = vertices.ToArray();
			m_uv = uv.ToArray();
		}
	}

	public class Material : Object
	{
		[SerializeField] private Color m_color = Color.white;
		[SerializeField] private Vector2 m_mainTextureOffset;
		private Dictionary<int, float> m_floats = new Dictionary<int, float>();

		public Color color { get { return m_color; } set { m_color = value; } }
		public Vector2 mainTextureOffset { get { return m_mainTextureOffset; } set { m_mainTextureOffset = value; } }

		public void SetFloat(int nameID, float value) { m_floats[nameID] = value; }

		public float GetFloat(int nameID)
		{
			float value;
			m_floats.TryGetValue(nameID, out value);
			return value;
		}
	}

	public sealed class Shader : Object
	{
		private static Dictionary<string, int> s_propertyIDs = new Dictionary<string, int>();

		/// <summary>One id per property name, the same for the whole run.</summary>
		public static int PropertyToID(string name)
		{
			int id;
			if (!s_propertyIDs.TryGetValue(name, out id))
				s_propertyIDs[name] = id = s_propertyIDs.Count + 1;
			return id;
		}
	}

	public sealed class Sprite : Object
	{
		[SerializeField] private Rect m_rect;

		public Rect rect { get { return m_rect; } set { m_rect = value; } }
	}

	public sealed class Font : Object { }

	public sealed class GUIText : Behaviour
	{
		[SerializeField] private string m_text = "";
		[SerializeField] private Material m_material;

		public string text { get { return m_text; } set { m_text = value; } }

		/// <summary>The text's material, made on first use when none was given.</summary>
		public Material material
		{
			get
			{
				if (m_material == null)
					m_material = new Material();
				return m_material;
			}
			set { m_material = value; }
		}
	}

	public sealed class Camera : Behaviour { }

	public sealed class Canvas : Behaviour
	{
		[SerializeField] private Camera m_worldCamera;

		public Camera worldCamera { get { return m_worldCamera; } set { m_worldCamera = value; } }

		/// <summary>Nothing is laid out or drawn, so there is nothing to bring up to date.</summary>
		public static void ForceUpdateCanvases() { }
	}

	/// <summary>Lets a UI component say whether a click at a screen point lands on it.</summary>
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public static class RectTransformUtility
	{
		/// <summary>Screen points are taken as world points, as on a screen-space canvas: inside the rect once brought into its space.</summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			return rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_alpha = 1f;
		[SerializeField] private bool m_interactable = true;
		[SerializeField] private bool m_blocksRaycasts = true;

		public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
		public bool blocksRaycasts { get { return m_blocksRaycasts; } set { m_blocksRaycasts = value; } }
	}
}
