/*
 * Builds a square island terrain: GenerateHeights fills a (size+1)-square grid of vertex heights
 * from floored Perlin noise, shaped down toward the borders by an animation curve, then flattens
 * and marks cells under the rail as road; BuildMesh turns the grid into a flat-shaded,
 * vertex-coloured mesh shared by the MeshFilter and MeshCollider. GenerateHeights must run before
 * BuildMesh, as it allocates the cells, heights and roadHeights arrays that BuildMesh and the
 * height queries read. The query methods map world bounds or points into the grid to read or
 * overwrite heights.
 */
using System.Collections.Generic;
using UnityEngine;

public class Terraformer : MonoBehaviour
{
    public float trackWidth;
    public bool fixedTerrain;
    /// <summary>
    /// Sized (size+1) square, but only indices below size are initialised by GenerateHeights; the
    /// last row and column keep default values with null item lists.
    /// </summary>
    public Cell[,] cells;

    public BezierSpline roadSpline;
    public Rail rail;

    private TypedGameModifierRow<WorldModifierTrackSize> trackSizeRow;
    private TypedGameModifierRow<WorldModifierTrackWidth> trackWidthRow;

    public AnimationCurve shape;

    /// <summary>
    /// Vertex heights before heightScale, one per grid corner, (size+1) square.
    /// </summary>
    private float[,] heights;

    /// <summary>
    /// Per-vertex lowest road sample collected by AdjustForRoad.
    /// </summary>
    private RoadHeight[,] roadHeights;

    /// <summary>
    /// Cells per side; the vertex grid has one more.
    /// </summary>
    public int size = 100;
    public float heightScale = 1;

    public int heightSteps = 10;

    public float perlinScale = 0.1f;

    public float flatPlaneHeightPercent = 0.33f;

    private Vector2 perlinOffset = Vector2.zero;

    public float percentToShape = 0.1f;

    private float GetIslandPoint(Vector2 position, Vector2 centre, float mag)
    {
        // Noise is floored at flatPlaneHeightPercent: noise 0.2 with the default 0.33 gives 0.33,
        // so low ground becomes a flat plane.
        float flatten = Mathf.Max(flatPlaneHeightPercent, Mathf.PerlinNoise(position.x, position.y));
        float simplex = 1.0f;

        return flatten * simplex;
    }

    private bool SmallDifferenceBetween(float a, float b, float c, float d)
    {
        // True when the spread of the four values is under 1, e.g. 2, 2.5, 2.9 and 2.2 spread 0.9.
        float max = Mathf.Max(Mathf.Max(Mathf.Max(a, b), c), d);
        float min = Mathf.Min(Mathf.Min(Mathf.Min(a, b), c), d);

        return (max - min) < 1.0f;
    }

    public enum CellType
    {
        Water,
        Flat,
        Slope,
        Road
    }

    public enum ItemType
    {
        Nothing,
        Rock,
        Tree,
        Sentinel,
        Monster
    }

    public struct Item
    {
        public ItemType type;
        public Transform transform;

        public Item(ItemType ty, Transform tr = null)
        {
            type = ty;
            transform = tr;
        }
    }

    public struct Cell
    {
        public CellType type;
        public Vector2 index;
        public int height;
        public List<Item> items;

        public Item GetTopItem()
        {
            // An empty list yields a default Item, whose type is Nothing and transform null.
            return (items.Count > 0) ? items[items.Count - 1] : new Item();
        }

        public Vector3 position
        {
            get
            {
                // The centre of the cell at its integer height.
                return new Vector3(index.x + 0.5f, height, index.y + 0.5f);
            }
        }

        public Vector3 basePositionOfTopItem
        {
            get
            {
                // Each stacked item adds half a unit: height 3 with two items gives y 4.
                return new Vector3(index.x + 0.5f, height + 0.5f * items.Count, index.y + 0.5f);
            }
        }
    }

    [ContextMenu("Create Terrain")]
    public void CreateTerrain()
    {
        // Generate first, as BuildMesh reads the arrays it allocates.
        GenerateHeights();
        BuildMesh();
    }

    /// <summary>
    /// Tracks the lowest of the heights added to one vertex; before any Add, Get returns 0 and
    /// Count 0.
    /// </summary>
    struct RoadHeight
    {
        private float lowestHeight ;
        private int count;

        public void Add( float h ) {
            // The first sample replaces the default 0 so it is not taken as a minimum: adding 4,
            // 2.5 and 3 leaves 2.5.
            lowestHeight = count == 0 ? h : Mathf.Min( h, lowestHeight );
            count++;
        }

        public float Get() {
            return lowestHeight ;
        }

        public int Count() {
            return count ;
        }
    }

    public void GenerateHeights()
    {
        if (!fixedTerrain)
        {
            // fixedTerrain keeps the current noise offset, so regeneration repeats the same shape.
            perlinOffset = new Vector2(Random.Range(-1000.0f, 1000.0f), Random.Range(-1000.0f, 1000.0f));
        }

        cells = new Cell[size + 1, size + 1];
        heights = new float[size + 1, size + 1];

        Vector2 centre = new Vector2(size * 0.5f, size * 0.5f) * perlinScale + perlinOffset;
        float mag = (float)size * 0.5f * perlinScale;

        for (int x = 0; x <= size; x++)
        {
            for (int z = 0; z <= size; z++)
            {
                // -1 marks a vertex not yet computed by the next loop.
                heights[x, z] = -1;

                // Cells exist one fewer per side than vertices.
                if (x < size && z < size)
                {
                    cells[x, z].type = CellType.Water;
                    cells[x, z].index = new Vector2((float)x, (float)z);
                    cells[x, z].height = 0;
                    cells[x, z].items = new List<Item>();
                }
            }
        }

        for (int x = 0; x <= size; x++)
        {
            for (int z = 0; z <= size; z++)
            {
                if (heights[x, z] < 0)
                {
                    Vector2 perlinPos = new Vector2((float)x, (float)z) * perlinScale + perlinOffset;
                    float h0 = GetIslandPoint(perlinPos, centre, mag);
                    float h1 = GetIslandPoint(perlinPos + new Vector2(perlinScale, 0.0f), centre, mag);
                    float h2 = GetIslandPoint(perlinPos + new Vector2(0.0f, perlinScale), centre, mag);
                    float h3 = GetIslandPoint(perlinPos + new Vector2(perlinScale, perlinScale), centre, mag);

                    // Border falloff width in cells: size 100 and percentToShape 0.1 give 10.
                    float percentExtremity = size * percentToShape;

                    // ex is the distance to the nearest border in falloff widths, capped at 1;
                    // with width 10, x 5 and z 50 give 0.5.
                    float ex = 1.0f;
                    if (x <= percentExtremity)
                    {
                        ex = Mathf.Min(ex, x / percentExtremity);
                    }
                    if (x >= size - percentExtremity)
                    {
                        ex = Mathf.Min(ex, (size - x) / percentExtremity);
                    }
                    if (z <= percentExtremity)
                    {
                        ex = Mathf.Min(ex, z / percentExtremity);
                    }
                    if (z >= size - percentExtremity)
                    {
                        ex = Mathf.Min(ex, (size - z) / percentExtremity);
                    }

                    // LerpUnclamped(0, h0, s) is h0 * s, so the height is s * (1 + h0): s 0.4 and
                    // noise 0.6 give 0.64.
                    h0 = shape.Evaluate(ex) + Mathf.LerpUnclamped(0.0f, h0, shape.Evaluate(ex));

                    heights[x, z] = h0;
                }
            }
        }

        // A fresh roadHeights array so road samples from earlier runs do not carry over.
        roadHeights = new RoadHeight[size + 1, size + 1];
        AdjustForRoad( heights, roadHeights );
    }

    public void BuildMesh()
    {
        Vector2 centre = new Vector2(size * 0.5f, size * 0.5f) * perlinScale + perlinOffset;
        float mag = (float)size * 0.5f * perlinScale;

        // Runs again on the arrays from GenerateHeights; with an unchanged rail and width,
        // repeating the same samples leaves the road minima unchanged.
        AdjustForRoad( heights, roadHeights );

        MeshFilter mf = GetComponent<MeshFilter>();
        MeshCollider mc = GetComponent<MeshCollider>();
        List<Vector2> uvs = new List<Vector2>();
        List<Vector3> verts = new List<Vector3>();
        List<Color> colors = new List<Color>();
        List<int> terrainMeshTris = new List<int>();

        // Alternating grass shades; colors1 holds the matching road shades.
        Color[] colors0 = new Color[] {
            new Color(0.25f, 1.0f, 0.25f),
            new Color(0.25f, 0.75f, 0.25f)
        };

        Color[] colors1 = new Color[] {
            new Color(0.25f, 0.25f, 0.25f),
            new Color(0.5f, 0.5f, 0.5f)
        };

        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                // Each quad adds six unshared vertices, so every triangle gets its own normals and
                // flat colour.
                int nextTriVert = verts.Count;

                float height00 = heights[i, j];
                float height10 = heights[i + 1, j];
                float height01 = heights[i, j + 1];
                float height11 = heights[i + 1, j + 1];

                Vector3 p0, p1, p2, p3;
                // The shared diagonal joins the pair of opposite corners with the lower average
                // height; ties split along the (i, j+1)-(i+1, j) diagonal.
                if ((height00 + height11) * 0.5f >= (height10 + height01) * 0.5f)
                {
                    p0 = new Vector3(i, heightScale * height00, j);
                    p1 = new Vector3(i, heightScale * height01, j + 1);
                    p2 = new Vector3(i + 1, heightScale * height10, j);
                    p3 = new Vector3(i + 1, heightScale * height11, j + 1);
                }
                else
                {
                    p0 = new Vector3(i + 1, heightScale * height10, j);
                    p1 = new Vector3(i, heightScale * height00, j);
                    p2 = new Vector3(i + 1, heightScale * height11, j + 1);
                    p3 = new Vector3(i, heightScale * height01, j + 1);
                }

                verts.Add(p0);
                verts.Add(p1);
                verts.Add(p2);
                verts.Add(p2);
                verts.Add(p1);
                verts.Add(p3);

                uvs.Add(new Vector2(0.0f, 0.0f));
                uvs.Add(new Vector2(0.0f, 1.0f));
                uvs.Add(new Vector2(1.0f, 0.0f));
                uvs.Add(new Vector2(1.0f, 0.0f));
                uvs.Add(new Vector2(0.0f, 1.0f));
                uvs.Add(new Vector2(1.0f, 1.0f));

                // (i + j) % 2 gives a checkerboard; a quad touching a Road cell at any corner
                // takes the grey shade.
                int colindex = (i + j) % colors0.Length;
                Color col = colors0[colindex];
                if (cells[i + 1, j + 1].type == CellType.Road ||
                    cells[i, j + 1].type == CellType.Road ||
                    cells[i + 1, j].type == CellType.Road ||
                    cells[i, j].type == CellType.Road)
                {
                    col = colors1[colindex];
                }

                colors.Add(col);
                colors.Add(col);
                colors.Add(col);
                colors.Add(col);
                colors.Add(col);
                colors.Add(col);

                terrainMeshTris.Add(nextTriVert);
                terrainMeshTris.Add(nextTriVert + 1);
                terrainMeshTris.Add(nextTriVert + 2);

                terrainMeshTris.Add(nextTriVert + 3);
                terrainMeshTris.Add(nextTriVert + 4);
                terrainMeshTris.Add(nextTriVert + 5);
            }
        }

        Mesh terrainObjectMesh = new Mesh();
        // Six vertices per quad exceed the 16-bit index limit of 65535 once size passes 104: size
        // 105 needs 66150.
        terrainObjectMesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
        terrainObjectMesh.vertices = verts.ToArray();
        terrainObjectMesh.triangles = terrainMeshTris.ToArray();
        terrainObjectMesh.uv = uvs.ToArray();
        terrainObjectMesh.colors = colors.ToArray();
        terrainObjectMesh.RecalculateNormals();
        terrainObjectMesh.RecalculateBounds();
        // The same mesh drives both rendering and collision.
        mf.sharedMesh = terrainObjectMesh;
        mc.sharedMesh = terrainObjectMesh;
    }

    void Update()
    {
    }

    private void AdjustForRoad( float[ ,] heights, RoadHeight [,]roadHeights) {

        // Without a rail, heights and cell types stay as generated.
        if( rail == null ) {
            return ;
        }

        try {
            // If the width modifier is missing or unset, the resulting NullReferenceException
            // skips road shaping entirely.
            trackWidthRow = new TypedGameModifierRow<WorldModifierTrackWidth>(0);
            trackWidth = trackWidthRow.selected.width;
        }
        catch (System.NullReferenceException) {
            return;
        }

        // The deformed band is the track width plus 2; samples span 1.2 times that to each side,
        // so width 6 gives 8 and samples reach 9.6 units out.
        float fudge = 2.0f;
        float deformWidth = trackWidth + fudge;
        int totalNodes = rail.totalNodes;
        // The loop runs one step past the last node so the segment back to node 0 closes the
        // track; a rail with zero nodes makes the modulo divide by zero.
        for( int i = 0; i <= totalNodes; i++ ) {
            int nodeIndex0 = ((i % totalNodes) + totalNodes) % totalNodes;
            int nodeIndex1 = (nodeIndex0 + 1) % totalNodes;
            Vector3 pos = rail.finalNodes[nodeIndex0];
            Vector3 direction = rail.finalNodes[nodeIndex1] - rail.finalNodes[nodeIndex0];
            for( float x = -1.2f; x <= 1.2f; x += 0.1f ) {
                Vector3 up = direction.normalized;
                // Perpendicular to the segment in the horizontal plane.
                Vector3 right = new Vector3(-up.z, 0.0f, up.x);
                Vector3 toPos = pos + right * x * deformWidth;
                // The sample is lowered 5 units, moved into terrain space, and offset by half a
                // cell so the int cast picks the nearest vertex for non-negative coordinates.
                Vector3 terrPos = transform.InverseTransformPoint( toPos + new Vector3( 0, -5,  0 ) ) + new Vector3( 0.5f, 0.0f, 0.5f);
                // Indices are clamped to the grid, so samples outside the terrain pile onto its
                // edge vertices.
                roadHeights[ Mathf.Clamp( (int)terrPos.x, 0, size ), Mathf.Clamp( (int)terrPos.z, 0, size )].Add( terrPos.y );
                cells[ Mathf.Clamp( (int)terrPos.x, 0, size ), Mathf.Clamp( (int)terrPos.z, 0, size )].type = CellType.Road;
            }
        }

        for( int z = 0; z <= size; z++ ) {
            for( int x = 0; x <= size; x++ ) {
                if( roadHeights[ x, z ].Count() > 0 ) {
                    // Each touched vertex takes the lowest sample, flattening the terrain to the
                    // road.
                    heights[ x, z ] = roadHeights[ x, z ].Get();
                }
            }
        }
    }

    public float GetHeightAtWorld( Vector3 worldPosition ) 
    {
        // Returns the stored height of the vertex at the truncated local x and z, before
        // heightScale; points outside the grid return 0, and fractions just below 0 truncate to 0
        // and count as inside.
        Vector3 position = transform.InverseTransformPoint( worldPosition );
        int x = (int)position.x;
        int z = (int)position.z;
        if( x < 0 || x >= size || z < 0 || z >= size ) {
            return 0;
        }

        return heights[x, z];
    }

    public float GetLowestHeightAtWorld( Bounds bounds ) {

        // Reads the vertices under the bounds plus one on each side, clamped to 0..size-1: local
        // min (10.4, 20.9) and max (12.1, 22.0) give x 9..13 and z 19..23.
        Vector3 minP = transform.InverseTransformPoint( bounds.min );
        int x0 = Mathf.Clamp( (int)minP.x - 1, 0, size - 1 );
        int z0 = Mathf.Clamp( (int)minP.z - 1, 0, size - 1 );

        Vector3 maxP = transform.InverseTransformPoint( bounds.max );
        int x1 = Mathf.Clamp( (int)maxP.x + 1, 0, size - 1 );
        int z1 = Mathf.Clamp( (int)maxP.z + 1, 0, size - 1 );
        // Starts above any height so the first vertex always replaces it.
        float lowestHeight = float.MaxValue;

        for( int z = z0; z <= z1; z++ ) {
            for( int x = x0; x <= x1; x++ ) {
                if( heights[x, z] < lowestHeight ) {
                    lowestHeight = heights[x, z];
                }
            }
        }

        return lowestHeight;
    }

    public float GetAverageHeightAtWorld( Bounds bounds ) {

        // A plain mean of the stored heights, with the same one-vertex margin as
        // GetLowestHeightAtWorld.
        Vector3 minP = transform.InverseTransformPoint( bounds.min );
        int x0 = Mathf.Clamp( (int)minP.x - 1, 0, size - 1 );
        int z0 = Mathf.Clamp( (int)minP.z - 1, 0, size - 1 );

        Vector3 maxP = transform.InverseTransformPoint( bounds.max );
        int x1 = Mathf.Clamp( (int)maxP.x + 1, 0, size - 1 );
        int z1 = Mathf.Clamp( (int)maxP.z + 1, 0, size - 1 );
        float sum = 0.0f;
        int count = 0;

        for( int z = z0; z <= z1; z++ ) {
            for( int x = x0; x <= x1; x++ ) {
                sum += heights[x, z];
                count ++;
            }
        }

        return sum / count;
    }

    /// <summary>
    /// Only the height array changes. Run BuildMesh afterwards to rebuild the visible mesh and
    /// collider.
    /// </summary>
    public void SetHeightAtWorld( Bounds bounds, float height )
    {
        // Covers the same margined, clamped vertex range as the height queries, so every vertex
        // they read is overwritten.
        Vector3 minP = transform.InverseTransformPoint( bounds.min );
        int x0 = Mathf.Clamp( (int)minP.x - 1, 0, size - 1 );
        int z0 = Mathf.Clamp( (int)minP.z - 1, 0, size - 1 );

        Vector3 maxP = transform.InverseTransformPoint( bounds.max );
        int x1 = Mathf.Clamp( (int)maxP.x + 1, 0, size - 1 );
        int z1 = Mathf.Clamp( (int)maxP.z + 1, 0, size - 1 );

        for( int z = z0; z <= z1; z++ ) {
            for( int x = x0; x <= x1; x++ ) {
                heights[x, z] = height;
            }
        }
    }
};
