/*
 * Builds a flat grid mesh for a wave surface and hands it to the mesh filter and, if one is
 * present, to the mesh collider. GenerateMesh runs on enable or from the inspector button, calls
 * GeneratePlane and marks the result dynamic. GeneratePlane also writes the noise, wave, speed and
 * grid-step values to the renderer's material as named shader properties.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class Wave : MonoBehaviour
{
  public MeshFilter filter;
  public MeshCollider meshCollider;
  public Mesh mesh;

  public Vector2 noiseOffset;
  public float speed = 1f;
  public float noiseScale = 1f;
  public float waveScale = 1f;
  public Vector2 size = Vector2.one;
  public int subsurface = 10;

  private Vector3[] baseHeight; // Our base height of the vertex
  private Vector3[] vertices; // Our actual vertices

  public bool playInEditor;

  void OnEnable()
  {
    GenerateMesh();
  }

  [Button]
  public void GenerateMesh()
  {
    filter = GetComponent<MeshFilter>();
    meshCollider = GetComponent<MeshCollider>();

    mesh = GeneratePlane(size, subsurface);
    mesh.MarkDynamic();

    filter.mesh = mesh;

    if(meshCollider)
    {
      meshCollider.sharedMesh = mesh;
    }
  }

  Mesh GeneratePlane(Vector2 size, int subsurface)
  {
    Mesh result = new Mesh();
    result.name = "Dynamic Plane";

    int numStepsAlongX = subsurface;
    int numStepsAlongY = subsurface;
    // Each cell spans the size divided by subsurface, so a size of 10 with subsurface 10 gives
    // steps of 1.
    float stepX = size.x / subsurface;
    float stepY = size.y / subsurface;

    // A grid of n cells per side has n + 1 vertices per side, so subsurface 10 gives 121 vertices.
    vertices = new Vector3[(numStepsAlongX + 1) * (numStepsAlongY + 1)];
    baseHeight = new Vector3[vertices.Length];

    Vector2[] uv = new Vector2[vertices.Length];
    Vector4[] tangents = new Vector4[vertices.Length];
    Vector4 tangent = new Vector4(1f, 0f, 0f, -1f);

    int index = 0;
    for(int y = 0; y <= numStepsAlongY; ++y)
    {
      for(int x = 0; x <= numStepsAlongX; x++)
      {
        // Vertices lie in the local XY plane at z zero and are centred on the origin by
        // subtracting half the size.
        vertices[index] = new Vector2(x * stepX, y * stepY) - size / 2;
        uv[index] = new Vector2((float)x / numStepsAlongX, (float)y / numStepsAlongY);
        tangents[index] = tangent;

        index++;
      }
    }

    int[] triangles = new int[numStepsAlongX * numStepsAlongY * 6];
    int triangleIndex = 0;
    int vertex = 0;
    for(int y = 0; y < numStepsAlongY; ++y)
    {
      for(int x = 0; x < numStepsAlongX; x++)
      {
        // Each cell makes two triangles from its corners, bottom-left, top-left, bottom-right and
        // then bottom-right, top-left, top-right, using a row stride of subsurface + 1.
        triangles[triangleIndex + 0] = vertex + 0;
        triangles[triangleIndex + 3] = triangles[triangleIndex + 2] = vertex + 1;
        triangles[triangleIndex + 4] = triangles[triangleIndex + 1] = vertex + numStepsAlongX + 1;
        triangles[triangleIndex + 5] = vertex + numStepsAlongX + 2;

        triangleIndex += 6;
        vertex++;
      }
      // Skips the last vertex of each row, because no cell starts there.
      vertex++;
    }

    result.vertices = vertices;
    result.uv = uv;
    result.tangents = tangents;
    result.triangles = triangles;

    result.RecalculateBounds();
    result.RecalculateNormals();
    result.RecalculateTangents();

    Material material = GetComponent<MeshRenderer>().material;
    material.SetVector("_NoiseOffset", noiseOffset);
    material.SetFloat("_NoiseScale", noiseScale);
    material.SetFloat("_WaveScale", waveScale);
    material.SetFloat("_Speed", speed);
    material.SetFloat("_XScale", stepX);
    material.SetFloat("_YScale", stepY);

    return result;
  }

  void Update()
  {
    if(!Application.isPlaying && !playInEditor)
    {
      return;
    }
  }
}
