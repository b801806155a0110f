// Stand-in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, Line/TrailRenderer, MeshFilter): keep values, draw nothing.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Shared = new Material[1];
		[System.NonSerialized] bool m_Instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// In this stub this is true whenever the renderer is enabled and its object is active,
		/// whereas in Unity it is true only while some camera renders it.
		/// </summary>
		public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		/// <summary>
		/// Only a MeshFilter's mesh counts here, so sprite, line, trail and skinned renderers
		/// report a zero-size box at the transform's position, unlike Unity.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
				return TransformBounds(transform, local);
			}
		}

		internal static Bounds TransformBounds(Transform t, Bounds b)
		{
			Vector3 c = t.TransformPoint(b.center), e = b.extents;
			Vector3 ax = t.TransformVector(new Vector3(e.x, 0, 0)), ay = t.TransformVector(new Vector3(0, e.y, 0)), az = t.TransformVector(new Vector3(0, 0, e.z));
			Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			return new Bounds(c, ext * 2f);
		}

		public Material sharedMaterial { get { return m_Shared.Length > 0 ? m_Shared[0] : null; } set { if (m_Shared.Length == 0) m_Shared = new Material[1]; m_Shared[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])m_Shared.Clone(); } set { m_Shared = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; } }

		// Like Unity, `material` hands out a copy owned by this renderer the first time it is read.
		public Material material
		{
			get { InstanceMaterials(); return sharedMaterial; }
			set { sharedMaterial = value; m_Instanced = true; }
		}
		public Material[] materials
		{
			get { InstanceMaterials(); return (Material[])m_Shared.Clone(); }
			set { sharedMaterials = value; m_Instanced = true; }
		}
		void InstanceMaterials()
		{
			if (m_Instanced) return;
			// An empty slot gets a plain default material, so scenes built without art still have one to tint.
			for (int i = 0; i < m_Shared.Length; i++)
				m_Shared[i] = m_Shared[i] != null ? new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" } : new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" };
			m_Instanced = true;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		[System.NonSerialized] bool m_Owned;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Owned = false; } }
		// Like Unity, `mesh` hands out a copy owned by this filter the first time it is read.
		public Mesh mesh
		{
			get
			{
				if (!m_Owned)
				{
					Mesh copy = new Mesh();
					if (m_Mesh != null) { copy.CopyFrom(m_Mesh); copy.name = m_Mesh.name + " Instance"; }
					m_Mesh = copy; m_Owned = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Owned = true; }
		}
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public int positionCount { get { return m_Positions.Length; } set { System.Array.Resize(ref m_Positions, Mathf.Max(0, value)); } }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		/// <summary>
		/// A longer array grows positionCount here, while Unity expects positionCount to be set
		/// before SetPositions.
		/// </summary>
		public void SetPositions(Vector3[] positions) { if (positions.Length > m_Positions.Length) positionCount = positions.Length; System.Array.Copy(positions, m_Positions, positions.Length); }
		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public Gradient colorGradient { get; set; } = new Gradient();
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public bool autodestruct { get; set; }
		public bool emitting { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public void Clear() { }
	}
}
