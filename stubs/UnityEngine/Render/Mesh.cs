// Stand-in for Unity's UnityEngine.Mesh: keeps vertex data; bounds and normals are computed, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

		public IndexFormat indexFormat { get; set; }
		public Bounds bounds { get; set; }
		public int vertexCount { get { return m_Vertices.Length; } }
		/// <summary>
		/// Always 1 here, and assignments are ignored; Unity keeps the count that is set.
		/// SetTriangles and GetTriangles likewise ignore their submesh index.
		/// </summary>
		public int subMeshCount { get { return 1; } set { } }
		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_Uv2); } set { m_Uv2 = Copy(value); } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }

		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout)
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
			m_Uv = new Vector2[0]; m_Uv2 = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0];
			bounds = default(Bounds);
		}
		public void MarkDynamic() { }

		public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
		public void SetNormals(List<Vector3> inNormals) { normals = inNormals.ToArray(); }
		/// <summary>
		/// Channels other than 0 and 1 are dropped silently here, while Unity keeps up to eight UV
		/// channels.
		/// </summary>
		public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else if (channel == 1) uv2 = uvs.ToArray(); }
		public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
		public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
		public void SetTriangles(List<int> triangles, int submesh) { this.triangles = triangles.ToArray(); }
		public int[] GetTriangles(int submesh) { return triangles; }
		public void GetVertices(List<Vector3> result) { result.Clear(); result.AddRange(m_Vertices); }
		public void GetNormals(List<Vector3> result) { result.Clear(); result.AddRange(m_Normals); }
		public void GetUVs(int channel, List<Vector2> result) { result.Clear(); result.AddRange(channel == 0 ? m_Uv : channel == 1 ? m_Uv2 : new Vector2[0]); }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = default(Bounds); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Area-weighted vertex normals from the triangles, as Unity computes them.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>
		/// Unlike Unity, which derives tangents from the normals and UV0, this stub ignores UVs and
		/// gives each vertex a unit vector at right angles to its normal, with w = 1.
		/// </summary>
		public void RecalculateTangents()
		{
			Vector4[] t = new Vector4[m_Vertices.Length];
			for (int i = 0; i < t.Length; i++)
			{
				Vector3 nrm = i < m_Normals.Length ? m_Normals[i] : Vector3.up;
				Vector3 tan = Vector3.Cross(nrm, Vector3.forward);
				if (tan.sqrMagnitude < 1e-6f) tan = Vector3.Cross(nrm, Vector3.up);
				tan = tan.normalized;
				t[i] = new Vector4(tan.x, tan.y, tan.z, 1f);
			}
			m_Tangents = t;
		}

		internal void CopyFrom(Mesh o)
		{
			m_Vertices = Copy(o.m_Vertices); m_Normals = Copy(o.m_Normals); m_Tangents = Copy(o.m_Tangents);
			m_Uv = Copy(o.m_Uv); m_Uv2 = Copy(o.m_Uv2); m_Colors = Copy(o.m_Colors); m_Triangles = Copy(o.m_Triangles);
			bounds = o.bounds; indexFormat = o.indexFormat;
		}
	}
}
