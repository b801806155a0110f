/*
 * Builds a closed unit cylinder mesh, one unit tall and one unit across and centred on the origin,
 * and assigns it to both the mesh filter and the mesh collider on the same object. Scaling the
 * object's x and z by a diameter therefore gives a cylinder of that diameter.
 */
using UnityEngine;

public class CreateCircleChasingWallCylinderMesh : MonoBehaviour
{
    public int sides = 20;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Runs from the component's context menu in the editor, so the mesh can be built without
    /// entering play mode. Both a MeshFilter and a MeshCollider must be on this object.
    /// </summary>
    [ContextMenu("CreateCylinder")]
    void CreateCylinder()
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        MeshCollider meshCollider = GetComponent<MeshCollider>();

        // Each side contributes one top and one bottom rim vertex, so the count is 40 for the
        // default 20 sides.
        int numberOfVertices = sides * 2;

        //Build up the vertex table.
        int numberOfVerticesArray = numberOfVertices + 2;

        Vector3[] vertexArray = new Vector3[numberOfVerticesArray];
        for (int i = 0; i < sides; i++)
        {
            // The angle step is 2π/sides, which is 18 degrees for 20 sides. Sin and cos of the
            // angle are scaled by 0.5 to give radius 0.5, so i=0 lands at x=0, z=0.5.
            float angle = (Mathf.PI * 2) / (sides) * i;

            //Round the vertex to the shape.
            Vector2 circlePoints = new Vector2(Mathf.Sin(angle) * 0.5f, Mathf.Cos(angle) * 0.5f);

            //Create a top and bottom vertex per side.
            vertexArray[(i * 2)] = new Vector3(circlePoints.x, 0.5f, circlePoints.y);
            // Even indices are the top ring and odd indices the bottom ring, so vertex 2i sits
            // directly above vertex 2i+1.
            vertexArray[(i * 2) + 1] = new Vector3(circlePoints.x, -0.5f, circlePoints.y);
        }
        vertexArray[sides * 2] = new Vector3(0, 0.5f, 0);
        vertexArray[sides * 2 + 1] = new Vector3(0, -0.5f, 0);

        // For 20 sides this is 240 indices: 120 for the side walls (two triangles per side), 60
        // for the top cap and 60 for the bottom cap.
        int numberOfTriangles = (numberOfVertices * 3) + (sides * 2) * 3;

        //Build up the triangle table.
        int numberOfTrianglesArray = numberOfTriangles;
        int[] triangleArray = new int[numberOfTrianglesArray];

        int triangleCounter = 0;

        //Add the vertical triangle segments.
        for (int i = 0; i < numberOfVertices; i += 2)
        {
            // The modulo wraps the last quad, starting at vertex 38 for 20 sides, back onto
            // vertices 0 and 1, which closes the wall.
            triangleArray[triangleCounter++] = (i + 3) % numberOfVertices;
            triangleArray[triangleCounter++] = (i + 1) % numberOfVertices;
            triangleArray[triangleCounter++] = (i + 2) % numberOfVertices;

            triangleArray[triangleCounter++] = (i + 2) % numberOfVertices;
            triangleArray[triangleCounter++] = (i + 1) % numberOfVertices;
            // i never reaches numberOfVertices here, so this index needs no wrap.
            triangleArray[triangleCounter++] = (i + 0);
        }

        //Add the top triangle segments.
        for (int i = 0; i < sides; i++)
        {
            // Each top-cap triangle fans from two neighbouring top rim vertices to the top centre
            // point.
            triangleArray[triangleCounter++] = (i * 2);
            triangleArray[triangleCounter++] = ((i + 1) * 2) % numberOfVertices;
            triangleArray[triangleCounter++] = sides * 2;//Top vertice
        }

        //Create bottom triangle segments.
        for (int i = 0; i < sides; i++)
        {
            triangleArray[triangleCounter++] = (i * 2) + 1;
            triangleArray[triangleCounter++] = sides * 2 + 1;//Lower vertice
            // The bottom cap lists its vertices in the opposite order to the top cap, so these
            // triangles face the other way.
            triangleArray[triangleCounter++] = (((i + 1) * 2) + 1) % numberOfVertices;
        }


        //Make UV mapping.
        Vector2[] uvs = new Vector2[vertexArray.Length];
        for (int i = 0; i < uvs.Length; i++)
        {
            float scale = 0.5f;
            // This is a planar top-down projection that maps x and z from [-0.5, 0.5] into [0, 1].
            // Top and bottom rim vertices therefore share UVs.
            uvs[i] = new Vector2(vertexArray[i].x + scale, vertexArray[i].z + scale);
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertexArray;
        mesh.triangles = triangleArray;
        mesh.uv = uvs;
        mesh.RecalculateNormals();

        meshFilter.sharedMesh = mesh;
        meshCollider.sharedMesh = mesh;
    }
}
