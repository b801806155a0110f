using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for meshes built at run time.
/// </summary>
public static class MeshHelpers
{
	/// <summary>
	/// Instantiates prefab under parent with an identity local pose and gives it a new mesh built
	/// from the lists, on its MeshFilter and MeshCollider. The vertices must already be in
	/// parent's local space. flip reverses the winding of every triangle, turning the faces over.
	/// colors may be null.
	/// </summary>
	public static GameObject InstantiatePrefabMesh(GameObject prefab, Transform parent, List<Vector3> verts, List<int> tris, List<Vector2> uvs, List<Color> colors, bool flip)
	{
		GameObject go = Object.Instantiate(prefab, parent);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;

		int[] triangles = tris.ToArray();
		if (flip)
		{
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int swap = triangles[i + 1];
				triangles[i + 1] = triangles[i + 2];
				triangles[i + 2] = swap;
			}
		}

		Mesh mesh = new Mesh();
		mesh.name = prefab.name;
		mesh.vertices = verts.ToArray();
		mesh.uv = uvs.ToArray();
		if (colors != null)
		{
			mesh.colors = colors.ToArray();
		}
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		MeshFilter filter = go.GetComponent<MeshFilter>();
		if (filter)
		{
			filter.sharedMesh = mesh;
		}
		MeshCollider meshCollider = go.GetComponent<MeshCollider>();
		if (meshCollider)
		{
			meshCollider.sharedMesh = mesh;
		}
		return go;
	}
}
