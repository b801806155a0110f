using UnityEngine;
using System.Linq;

/// <summary>
/// Builds a flat strip mesh with two vertices per point, one on each side of the line. A looped
/// line repeats the first pair at the end, so 4 points give 8 vertices open and 10 looped.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class LineRenderer2D : MonoBehaviour
{
    //Setup
    public float width = 0.1f;
    public bool useScaleForWidth = false;
    public bool looped = false;
    public Vector3[] defaultPoints;
    GameObject front;

    //Mesh
    MeshFilter meshContainer;
    Vector3[] vertices;
    int[] triangles;
    Vector2[] uvs;

    void Start()
    {
    }

    public void SetColour(Color c)
    {
        // Reading material gives this renderer its own material instance, so other objects sharing
        // the material keep their colour.
        GetComponent<Renderer>().material.color = c;
    }

    /// <summary>
    /// Rebuilds vertices, triangles and UVs from scratch. Points must hold at least one entry
    /// because points[0] is read.
    /// </summary>
    public void GenerateMesh(Vector3[] points)
    {
        if (meshContainer == null)
        { //Just in-case Start() hasn't been called when initial mesh created
            meshContainer = GetComponent<MeshFilter>();
        }

        CreateVertices(points);
        CreateFaces(vertices);
        CreateUVs(vertices, points);

        Mesh m = new Mesh
        {
            name = name,
            vertices = vertices,
            triangles = triangles,
            uv = uvs
        };

        m.RecalculateBounds();
        m.RecalculateNormals();
        // The previous mesh is destroyed before it is replaced, so regenerating doesn't leave an
        // old mesh behind.
        DestroyImmediate(meshContainer.sharedMesh);
        meshContainer.sharedMesh = null;
        meshContainer.sharedMesh = m;
    }

    /// <summary>
    /// Only vertices are replaced and the existing triangles and UVs are kept. Points must
    /// therefore match the count and looped setting of the last GenerateMesh call.
    /// </summary>
    public void UpdateMesh(Vector3[] points)
    {
        if (meshContainer == null)
        { //Just in-case Start() hasn't been called when initial mesh created
            meshContainer = GetComponent<MeshFilter>();
        }

        //Create new points, even in the same place, so that it regenerates the normals properly without altering the mesh size
        CreateVertices(points);

        meshContainer.sharedMesh.vertices = vertices;
        meshContainer.sharedMesh.RecalculateBounds();
        meshContainer.sharedMesh.RecalculateNormals();
    }

    Vector3[] CreateVertices(Vector3[] points)
    {
        float width = this.width;

        if (useScaleForWidth)
        {
            var scale = transform.lossyScale.x;
            // Dividing by the x scale cancels the transform's scaling, so the strip stays width
            // wide in world units.
            width /= scale;
        }

        //Work out how many vertices are needed (a looped line repeats the first pair at the end)
        int numVertices = looped ? points.Length * 2 + 2 : points.Length * 2;

        //Check points array is the right size (don't want to regenerate all the time)
        if (vertices == null || vertices.Length != numVertices)
        {
            vertices = new Vector3[numVertices];
        }

        int index = 0;

        //Calculate direction vector from the last
        //point to the first point (then it updates in the loop)
        Vector3 dir = points[0] - points[points.Length - 1];
        // Even on an open line, the first point's join is shaped against the segment from the last
        // point back to the first.
        for (int i = 0; i < points.Length; i++)
        {
            Vector3 p = points[i];
            Vector3 pNext = points[(i + 1) % points.Length]; //Actually loops back to first again too
            Vector3 dirClean = pNext - p;
            Vector3 normalDir = dirClean;
            // On even points the segment direction is reversed. The swapped add/subtract order
            // below compensates so each pair stays on the same sides.
            if (i % 2 == 0)
            {
                normalDir = p - pNext;
            }
            float a = Mathf.Deg2Rad * Vector3.Angle(dir, normalDir);
            float upDownAngle = Mathf.Atan2(normalDir.y, normalDir.x);
            float extraAngle = upDownAngle + (a / 2);

            var dir1 = ((Vector2)normalDir).normalized;
            var dir2 = ((Vector2)dir).normalized;
            var dirDiff = dir2 - dir1;
            // Because consecutive directions alternate sign, their difference runs along the join,
            // and a quarter turn from it is the mitre direction.
            extraAngle = Mathf.Atan2(dirDiff.y, dirDiff.x) + Mathf.PI * 0.5f;

            var extraDir = new Vector3(Mathf.Cos(extraAngle), Mathf.Sin(extraAngle), 0);

            // Half the width divided by the sine of the mitre-to-segment angle keeps the strip
            // width constant. A straight run gives sin 1 and length width/2, while a right-angle
            // corner gives about 0.71 × width.
            float length = Mathf.Abs((width * 0.5f) / Mathf.Sin(extraAngle - upDownAngle));

            var extra = extraDir * length;

            //If it's the left/top of the line, add, otherwise subtract to make the right side
            if (i % 2 == 0)
            {
                vertices[index++] = p + extra;
                vertices[index++] = p - extra;
            }
            else
            {
                vertices[index++] = p - extra; //v[i] in diagram
                vertices[index++] = p + extra; //v[i+1] in diagram
            }

            dir = normalDir;
        }

        //Add loop segment
        if (looped)
        {
            // These are separate copies of the first pair, so the closing face can carry its own
            // UVs.
            vertices[index++] = vertices[0];
            vertices[index++] = vertices[1];
        }

        return vertices;
    }

    int[] CreateFaces(Vector3[] vertices)
    {
        //Triangles can be arranged either clockwise or anticlockwise, each triangle express the corner indexes in clockwise order

        //The total diagram for one face =
        //
        //   P0------P1
        //    | \     |
        //	  |   \	|
        //	  |     \ |
        //	 P2------P3

        //Then for each subsequent face:
        //
        //          P1------P3    P5------
        // ... 	     | \     |       | \
        //           |   \	|       |   \...
        //	         |     \ |       |     \ 
        //	      P0------P2    P4-----

        //Each subsequent face, it climbs 2 upwards.

        //The number of triangle indices = (vertices.Length - 2) * 3

        int numFaces = (vertices.Length - 2) * 3;
        if (triangles == null || triangles.Length != numFaces)
        {
            triangles = new int[numFaces];
        }

        // Each step joins pair f,f+1 to pair f+2,f+3 with two triangles (six indices). For
        // example, 8 vertices give 3 quads and 18 indices, and f+3 never passes the last vertex.
        for (int f = 0; f < vertices.Length - 2; f += 2)
        {
            triangles[f * 3 + 0] = (f + 3) % vertices.Length;
            triangles[f * 3 + 1] = (f + 1) % vertices.Length;
            triangles[f * 3 + 2] = (f + 0) % vertices.Length;

            triangles[f * 3 + 3] = (f + 3) % vertices.Length;
            triangles[f * 3 + 4] = (f + 0) % vertices.Length;
            triangles[f * 3 + 5] = (f + 2) % vertices.Length;
        }

        return triangles.ToArray();
    }

    Vector2[] CreateUVs(Vector3[] vertices, Vector3[] points)
    {
        if (uvs == null || uvs.Length != vertices.Length)
        {
            uvs = new Vector2[vertices.Length];
        }

        //Let's find out some numbers first
        float totalLen = 0;

        //Will not run if points.Length is 1 or 0, no errors will be thrown
        for (int i = 1; i < points.Length; i++)
        {
            totalLen += Vector3.Distance(points[i - 1], points[i]);
        }
        // The closing segment is always counted, even when the line isn't looped.
        totalLen += Vector3.Distance(points[points.Length - 1], points[0]);


        //Because the last UV can only end sensibly on a number with a remainder of 0, like 3,4,5.
        //We can't end on like 30.4, since the tiling will cross the two ends.
        float endUV = Mathf.Floor(totalLen) / totalLen;
        // For example, totalLen 30.4 gives endUV 30/30.4 ≈ 0.987.
        float addUV = 0;

        //Now to generate the UVs;
        for (int i = 0; i < uvs.Length;)
        {
            if (i > 0)
            {
                // The first pair stays at U 0. On a looped line the final pair wraps to point 0,
                // adding the closing segment.
                addUV += Vector3.Distance(points[((i / 2) - 1) % points.Length], points[(i / 2) % points.Length]) * 0.5f; //The /2 shortens the horizontal UV, *0.5 cancels it out
            }

            // Alternates to match the swapped vertex order, so V=1 always sits on the same side.
            if (i % 2 == 0)
            {
                uvs[i++] = new Vector2(addUV * endUV, 1);
                uvs[i++] = new Vector2(addUV * endUV, 0);
            }
            else
            {
                uvs[i++] = new Vector2(addUV * endUV, 0);
                uvs[i++] = new Vector2(addUV * endUV, 1);
            }
        }

        return uvs;
    }

}
