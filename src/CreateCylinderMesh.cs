using UnityEngine;

public class CreateCylinderMesh : MonoBehaviour {

	//used to set amount of sides to cylinder.
	public int sides = 20;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	[Button]
	[ContextMenu("CreateCylinder")]
	private void CreateCylinder()
	{
		// Both a MeshFilter and a MeshCollider must be on this object or the assignments below
		// throw.
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		MeshCollider meshCollider = GetComponent<MeshCollider>();
		//Get amount of vertices for cylinder.
		int vertices = sides * 2;

		//Create an empty mesh and set it to a variable.
		Mesh cylinder = new Mesh();
		//Creates the array that holds the position of the vertices.
		Vector3[] vert = new Vector3[vertices + 2];

		//Create loop based on the amount of sides
		for (int i = 0; i < sides; i++)
		{
			//Get the angle of the vertice pair
			float rad = (Mathf.PI * 2) / ((float)sides) * i;

			//Then get the position of the vertice pair.
			Vector2 vertPos = new Vector2(Mathf.Sin(rad) * 0.5f, Mathf.Cos(rad) * 0.5f);

			//Create a pair of vertices.
			vert[i * 2] = new Vector3(vertPos.x, 0.5f, vertPos.y);
			// Even indices are the top ring and odd ones the bottom, one pair per side at radius
			// 0.5; with sides = 20 that is indices 0 to 39.
			vert[i * 2 + 1] = new Vector3(vertPos.x, -0.5f, vertPos.y);
		}

		//Create the final 2 vertices at the top and bottom that will be used in 
		//the array at the end.
		vert[vertices] = new Vector3(0f, 0.5f, 0f);
		// The cap centres sit at index sides*2 (top) and sides*2+1 (bottom), after the rings.
		vert[vertices + 1] = new Vector3(0f, -0.5f, 0f);

		//Create the array that holds all the triangle indices.
		int[] tris = new int[vertices * 3 + sides * 2 * 3];

		//Create a int the keeps track of the tris.
		int t = 0;
		//Create all the triangles between the 2 
		for (int i = 0; i < vertices; i += 2)
		{
			tris[t++] = i + 0;
			// Wrapping modulo the ring count joins the last side back to pair 0 and 1.
			tris[t++] = (i + 1) % (vertices);
			tris[t++] = (i + 2) % (vertices);
			tris[t++] = (i + 2) % (vertices);
			tris[t++] = (i + 1) % (vertices);
			// The last side gives (38+3)%40 = 1, the bottom vertex of the first pair.
			tris[t++] = (i + 3) % (vertices);
		}

		for (int i = 0; i < sides; i++)
		{
			//First loop of tris
			tris[t++] = i * 2;
			tris[t++] = ((i + 1) * 2) % vertices;
			tris[t++] = sides * 2;
		}

		for (int i = 0; i < sides; i++)
		{
			//Second loop of tris
			tris[t++] = (i * 2) + 1;			
			// The order is reversed from the top cap so the bottom cap faces the other way.
			tris[t++] = sides * 2 + 1;
			tris[t++] = ((i + 1) * 2 + 1) % vertices ;
		}

		// Create a UV for each vertice.
		Vector2[] uvs = new Vector2[vert.Length];
		for (int i = 0; i < uvs.Length; i++)
		{
			// Planar top-down mapping: x and z span -0.5 to 0.5, so UVs span 0 to 1 and the walls
			// stretch along each column.
			uvs[i] = new Vector2(vert[i].x + 0.5f, vert[i].z + 0.5f);
		}

		//Set the cylinder values to the values we made in the loop.
		cylinder.vertices = vert;
		cylinder.triangles = tris;
		cylinder.uv = uvs;
		cylinder.RecalculateNormals();
		cylinder.RecalculateTangents();
		cylinder.RecalculateBounds();

		//Now ready to generate a cylinder.
		meshFilter.sharedMesh = cylinder;
		// The collider gets the same mesh object, so the shape it collides with matches what is
		// drawn.
		meshCollider.sharedMesh = cylinder;
	}
}
