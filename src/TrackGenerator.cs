/*
 * Builds a race track from a rail's node path: it derives left and right edge points per node,
 * turns them into the road, minimap and edge-highlight meshes, and then places walls, checkpoints
 * with spawn grids, pickups, pads, obstacles, terrain heights and buildings. GenerateTrack is the
 * driving coroutine, and it calls Initialise, RelinkReferences and GenerateMesh in that order.
 * Initialise must come first because every modifier row and the mesh, collider and renderer
 * references are created there. GenerateMesh fills the shared lefts, rights, middles and widths
 * lists. Mesh building, checkpoint placement, pickups, teleport checks and edge queries all read
 * those lists afterwards. AddSubdividedSurface is the single strip builder behind every mesh, and
 * it steps through nodes by the shared step field.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Needs a MeshFilter, MeshCollider and Renderer on the same GameObject, because Initialise fetches
/// all three with GetComponent.
/// </summary>
public class TrackGenerator : UnitySingleton<TrackGenerator>
{
    /// <summary>
    /// Taken from LevelManager.trackRail in RelinkReferences and again in GenerateTrack. Every node
    /// position and index wrap goes through it.
    /// </summary>
    [HideInInspector] public Rail rail;
    /// <summary>
    /// Half-span of the road before the per-node multiplier: each edge sits width * widths[i] from
    /// the node. GenerateTrack overwrites it from the width modifier before any mesh is built.
    /// </summary>
    private float width = 20;
    /// <summary>
    /// Replaced in MakeWallMeshesAsChildren with twice the selected wall height modifier.
    /// </summary>
    [HideInInspector][SerializeField] public float wallHeight = 2;
    [HideInInspector][SerializeField] public float wallWidth = 3;
    /// <summary>
    /// Depth of the road slab. The underside and both side strips are built by offsetting the edge
    /// points down by this amount.
    /// </summary>
    [HideInInspector][SerializeField] public float roadHeight = 5;
    /// <summary>
    /// Node stride used by AddSubdividedSurface. With 4, only nodes 0, 4, 8, … become vertex rings.
    /// GenerateMesh forces it to 1 for arena walls and restores it afterwards.
    /// </summary>
    [HideInInspector] public int step = 4;
    /// <summary>
    /// One entry per checkpoint, in checkpoint order, so SetStartingLine can match an entry's
    /// position to a checkpoint index.
    /// </summary>
    [HideInInspector] public List<StartingLine> startingLines = new List<StartingLine>(20);
    /// <summary>
    /// Refreshed from LevelManager in GenerateTrack before GenerateMesh runs. The default only
    /// matters if other methods are called before that point.
    /// </summary>
    private bool isArena = true;
    private Transform pickupsParent;
    /// <summary>
    /// Optional. When it is null, GenerateTrack skips height generation, building placement and the
    /// terrain mesh rebuild.
    /// </summary>
    private Terraformer terraformer;
    /// <summary>
    /// When true, the edge offset keeps the direction's vertical component, which tilts the road on
    /// slopes. It also skips the paired edge smoothing in GenerateMesh.
    /// </summary>
    public bool makeCamberedCorners;

    public GameObject wallPrefab;
    public Checkpoint checkpointPrefab;
    public PickupPoint pickupPointPrefab;
    public GameObject speedBoostPadPrefab;
    public GameObject slowDownPadPrefab;
    public GameObject wigglyPadPrefab;
    public GameObject grippyPadPrefab;
    public GameObject slipperyPadPrefab;
    public GameObject scorePadPrefab;
    public GameObject startingLinePrefab;
    public GameObject chasingWallTrackEffectPrefab;
    public GameObject minimapPrefab;
    public GameObject xrayEdgePrefab;
    /// <summary>
    /// Indexed with Random.Range(0, Length) during building spawning, so the array needs at least
    /// one entry when buildingZone and terraformer are set. Each prefab also needs a BoxCollider in
    /// its children.
    /// </summary>
    public GameObject[] buildingPrefabs;
    /// <summary>
    /// Only the bounds are used: building positions are sampled uniformly inside them.
    /// </summary>
    public BoxCollider buildingZone;
    public Material trackMat;
    public Material trackEdgeMaterial;

    /// <summary>
    /// Every row below is replaced by a new instance in Initialise. Any `.selected` read before
    /// Initialise fails on a null row.
    /// </summary>
    private TypedGameModifierRow<WorldModifierTrackSpeedBoostPads> trackSpeedBoostPadsRow;
    private TypedGameModifierRow<WorldModifierTrackSlowDownPads> trackSlowDownPadsRow;
    private TypedGameModifierRow<WorldModifierTrackSlippyPads> trackSlipperyPadsRow;
    private TypedGameModifierRow<WorldModifierTrackGrippyPads> trackGrippyPadsRow;
    private TypedGameModifierRow<WorldModifierTrackWigglyPads> trackWigglyPadsRow;
    private TypedGameModifierRow<WorldModifierTrackScorePads> trackScorePadsRow;
    private TypedGameModifierRow<WorldModifierTrackStartingGrids> trackStartingGridsRow;

    private TypedGameModifierRow<WorldModifierTrackWallsLeft> trackWallsLeftRow;
    private TypedGameModifierRow<WorldModifierTrackWallsRight> trackWallsRightRow;
    private TypedGameModifierRow<WorldModifierTrackWallsMiddle> trackWallsMiddleRow;
    private TypedGameModifierRow<WorldModifierTrackWallsShape> trackWallsShapeRow;
    private TypedGameModifierRow<WorldModifierTrackWallsHeight> trackWallsHeightRow;
    public TypedGameModifierRow<WorldModifierTrackWallsEffect> trackWallsEffectRow;
    /// <summary>
    /// Selecting the Teleport type syncs the left and right wall gaps and enables CheckForTeleport.
    /// </summary>
    public TypedGameModifierRow<WorldModifierTrackWallsGapEffect> trackWallsGapEffectRow;

    private TypedGameModifierRow<WorldModifierTrackWeapons> trackWeaponsRow;
    private TypedGameModifierRow<WorldModifierTrackSize> trackSizeRow;
    private TypedGameModifierRow<WorldModifierTrackWidth> trackWidthRow;
    /// <summary>
    /// Multiplies the y of each node when edge points are computed in GenerateMesh.
    /// </summary>
    private TypedGameModifierRow<WorldModifierTrackHeight> trackHeighthRow;

    /// <summary>
    /// The two spawn rows control how many cars stand abreast and how far staggered slots fall back
    /// in PlaceCheckpoints.
    /// </summary>
    private TypedGameModifierRow<WorldModifierSpawnCountInRow> spawnCountInRowRow;
    private TypedGameModifierRow<WorldModifierSpawnStaggerAmount> spawnStaggerRow;

    private TypedGameModifierRow<WorldModifierTrackObstaclesRamps> obstaclesRampsRow;
    private TypedGameModifierRow<WorldModifierTrackObstaclesMines> obstaclesMinesRow;
    private TypedGameModifierRow<WorldModifierTrackObstaclesBollards> obstaclesBollardsRow;
    private TypedGameModifierRow<WorldModifierTrackObstaclesSpikes> obstaclesSpikesRow;
    private TypedGameModifierRow<WorldModifierTrackObstaclesSpinner> obstaclesSpinnerRow;
    private TypedGameModifierRow<WorldModifierPowerupNumber> powerupNumberRow;
    private TypedGameModifierRow<WorldModifierPowerupSize> powerupSizeRow;

    /// <summary>
    /// Its selected type, cast to int, indexes arenaController.wallRails to choose the arena rail.
    /// </summary>
    private TypedGameModifierRow<WorldModifierArenaBase> arenaBaseRow;

    public GameObject obstacleRampPrefab;
    public GameObject obstacleMinePrefab;
    public GameObject obstacleBollardPrefab;
    public GameObject obstacleSpikePrefab;
    public GameObject obstacleSpinnerPrefab;

    /// <summary>
    /// A random circuit is generated only while hasRandomed is false. After the first generation,
    /// later calls reuse the existing rail layout.
    /// </summary>
    public bool isRandom;
    public bool hasRandomed;
    
    /// <summary>
    /// Resets all modifier rows to fresh instances and caches the mesh components. GenerateTrack
    /// calls this first on each run, so rows are rebuilt every time.
    /// </summary>
    public void Initialise()
    {
        trackWidthRow = new TypedGameModifierRow<WorldModifierTrackWidth>();
        trackHeighthRow = new TypedGameModifierRow<WorldModifierTrackHeight>();
        trackSizeRow = new TypedGameModifierRow<WorldModifierTrackSize>();

        trackWallsLeftRow = new TypedGameModifierRow<WorldModifierTrackWallsLeft>();
        trackWallsRightRow = new TypedGameModifierRow<WorldModifierTrackWallsRight>();
        trackWallsMiddleRow = new TypedGameModifierRow<WorldModifierTrackWallsMiddle>();
        trackWallsShapeRow = new TypedGameModifierRow<WorldModifierTrackWallsShape>();
        trackWallsHeightRow = new TypedGameModifierRow<WorldModifierTrackWallsHeight>();
        trackWallsEffectRow = new TypedGameModifierRow<WorldModifierTrackWallsEffect>();
        trackWallsGapEffectRow = new TypedGameModifierRow<WorldModifierTrackWallsGapEffect>();

        trackSpeedBoostPadsRow = new TypedGameModifierRow<WorldModifierTrackSpeedBoostPads>();
        trackSlowDownPadsRow = new TypedGameModifierRow<WorldModifierTrackSlowDownPads>();
        trackSlipperyPadsRow = new TypedGameModifierRow<WorldModifierTrackSlippyPads>();
        trackGrippyPadsRow = new TypedGameModifierRow<WorldModifierTrackGrippyPads>();
        trackWigglyPadsRow = new TypedGameModifierRow<WorldModifierTrackWigglyPads>();
        trackScorePadsRow = new TypedGameModifierRow<WorldModifierTrackScorePads>();

        obstaclesRampsRow = new TypedGameModifierRow<WorldModifierTrackObstaclesRamps>();
        obstaclesMinesRow = new TypedGameModifierRow<WorldModifierTrackObstaclesMines>();
        obstaclesBollardsRow = new TypedGameModifierRow<WorldModifierTrackObstaclesBollards>();
        obstaclesSpikesRow = new TypedGameModifierRow<WorldModifierTrackObstaclesSpikes>();
        obstaclesSpinnerRow = new TypedGameModifierRow<WorldModifierTrackObstaclesSpinner>();
        powerupNumberRow = new TypedGameModifierRow<WorldModifierPowerupNumber>();
        powerupSizeRow = new TypedGameModifierRow<WorldModifierPowerupSize>();

        trackStartingGridsRow = new TypedGameModifierRow<WorldModifierTrackStartingGrids>();
        trackWeaponsRow = new TypedGameModifierRow<WorldModifierTrackWeapons>();

        spawnCountInRowRow = new TypedGameModifierRow<WorldModifierSpawnCountInRow>();
        spawnStaggerRow = new TypedGameModifierRow<WorldModifierSpawnStaggerAmount>();

        arenaBaseRow = new TypedGameModifierRow<WorldModifierArenaBase>();

        // MeshFilter.mesh gives this filter its own mesh instance, so MakeRoadMesh edits this
        // track's copy and not a shared asset.
        mesh = GetComponent<MeshFilter>().mesh;
        meshCollider = GetComponent<MeshCollider>();
        renderer = GetComponent<Renderer>();
    }

    /// <summary>
    /// Resolves the rail, terraformer and pickup root. The rail is only set when LevelManager
    /// already exists. The terraformer and pickup root are looked up only while their fields are
    /// null.
    /// </summary>
    public void RelinkReferences()
    {
        if (GameEventSingleton<LevelManager>.exists)
        {
            // Arena mode swaps LevelManager's track rail for the arena wall rail chosen by the
            // arena base modifier, so the next line picks up the arena rail.
            if (GameEventSingleton<LevelManager>.instance.isArena && arenaController != null)
            {
                GameEventSingleton<LevelManager>.instance.trackRail = arenaController.wallRails[(int)arenaBaseRow.selected.type];
            }
            rail = GameEventSingleton<LevelManager>.instance.trackRail;
        }

        if (terraformer == null)
        {
            terraformer = FindObjectOfType<Terraformer>();
        }
        if (pickupsParent == null)
        {
            // The lookup is by hierarchy path. If nothing is found, a new root-level "Pickups"
            // object is created instead.
            GameObject obj = GameObject.Find("Level Root/Pickups");
            if(obj == null)
            {
                obj = new GameObject("Pickups");
            }
            pickupsParent = obj.transform;
        }
    }

    /// <summary>
    /// Coroutine that runs the whole build in order: rail, mesh, rail cache, object placement,
    /// terraforming, buildings. It yields between stages so the progress text can update. Mesh
    /// generation must finish before InitCache and placement, because both read the collider and
    /// the edge lists.
    /// </summary>
    public IEnumerator GenerateTrack()
    {
        Initialise();
        RelinkReferences();
        UnitySingleton<SceneLoader>.instance.SetProgress("Generating Track (Getting Rail)...", 0.5f);

        // LevelManager may not exist yet when RelinkReferences runs, so the rail is read again
        // once it appears.
        while (!GameEventSingleton<LevelManager>.exists)
        {
            yield return new WaitForEndOfFrame();
        }
        rail = GameEventSingleton<LevelManager>.instance.trackRail;
        if (isRandom && !hasRandomed)
        {
            rail.MakeRandomCircuit();
            hasRandomed = true;
        }

        // Copies the selected width into the field before GenerateMesh reads it for every edge
        // offset.
        width = trackWidthRow.selected.width;

        // The rail is scaled uniformly before MakePoints and before any node positions are read.
        rail.transform.localScale = Vector3.one * trackSizeRow.selected.scale;

        rail.MakePoints();

        bool trackIsLooped = rail.looped;
        isArena = GameEventSingleton<LevelManager>.instance.isArena;

        UnitySingleton<SceneLoader>.instance.SetProgress("Generating Track (Generating)...", 0.65f);
        yield return new WaitForEndOfFrame();
        // Besides building meshes, this writes the recentred middles back into rail.finalNodes on
        // non-arena tracks. Later rail lookups therefore see the smoothed centre line.
        GenerateMesh(rail.finalNodes, rail.totalNodes, trackIsLooped);

        // Waits until the rail's cache coroutine finishes, passing the bounds of the track
        // collider.
        yield return StartCoroutine(rail.InitCache(meshCollider.bounds));

        UnitySingleton<SceneLoader>.instance.SetProgress("Generating Track (Placing Objects)...", 0.7f);
        yield return new WaitForEndOfFrame();

        // Checkpoints, pickups, pads and obstacles appear only on non-arena tracks. Pads are
        // placed using the lefts and rights lists from GenerateMesh.
        if (!isArena)
        {
            PlaceCheckpoints(trackStartingGridsRow.selected.locationsPerLap, trackIsLooped);
            PlacePickups(trackWeaponsRow.selected.locationsPerLap, trackIsLooped);


            TrackObstacleGenerator.PlaceAreaOfEffectItem(transform, lefts, rights, trackSpeedBoostPadsRow.selected.locationsPerLap, speedBoostPadPrefab);
            TrackObstacleGenerator.PlaceAreaOfEffectItem(transform, lefts, rights, trackSlowDownPadsRow.selected.locationsPerLap, slowDownPadPrefab);
            TrackObstacleGenerator.PlaceAreaOfEffectItem(transform, lefts, rights, trackSlipperyPadsRow.selected.locationsPerLap, slipperyPadPrefab);
            TrackObstacleGenerator.PlaceAreaOfEffectItem(transform, lefts, rights, trackWigglyPadsRow.selected.locationsPerLap, wigglyPadPrefab);
            TrackObstacleGenerator.PlaceAreaOfEffectItem(transform, lefts, rights, trackGrippyPadsRow.selected.locationsPerLap, grippyPadPrefab);
            TrackObstacleGenerator.PlaceAreaOfEffectItem(transform, lefts, rights, trackScorePadsRow.selected.locationsPerLap, scorePadPrefab);

            TrackObstacleGenerator.PlaceObstacle(obstaclesRampsRow.selected.number, obstacleRampPrefab);
            TrackObstacleGenerator.PlaceObstacle(obstaclesMinesRow.selected.number, obstacleMinePrefab);
            TrackObstacleGenerator.PlaceObstacle(obstaclesBollardsRow.selected.number, obstacleBollardPrefab);
            TrackObstacleGenerator.PlaceObstacle(obstaclesSpikesRow.selected.number, obstacleSpikePrefab);
            TrackObstacleGenerator.PlaceObstacle(obstaclesSpinnerRow.selected.number, obstacleSpinnerPrefab);
        }

        UnitySingleton<SceneLoader>.instance.SetProgress("Generating Track (Terraforming)...", 0.95f);
        yield return new WaitForEndOfFrame();

        //Prepare terraforming
        if (terraformer != null)
        {
            terraformer.GenerateHeights();
        }
        

        //Spawn Buildings
        if(terraformer != null && buildingZone != null)
        {
            // Gives up after 1000 attempts or once 150 buildings are placed, whichever comes
            // first. A rejected attempt still counts toward the 1000.
            int successfulBuildings = 0;
            int attempts = 0;
            while(attempts < 1000)
            {
                if(successfulBuildings >= 150)
                {
                    break;
                }
                attempts += 1;
                GameObject spawnedBuilding = GameObject.Instantiate(buildingPrefabs[Random.Range(0, buildingPrefabs.Length)]);
                BoxCollider buildingCollider = spawnedBuilding.GetComponentInChildren<BoxCollider>();
                // Random point inside the zone's world-space bounds, on all three axes.
                Vector3 spawnPosition = new Vector3(Random.Range(buildingZone.bounds.min.x, buildingZone.bounds.max.x), Random.Range(buildingZone.bounds.min.y, buildingZone.bounds.max.y), Random.Range(buildingZone.bounds.min.z, buildingZone.bounds.max.z));
                spawnedBuilding.transform.position = spawnPosition;
                float averageHeightAtWorld = terraformer.GetAverageHeightAtWorld(buildingCollider.bounds);
                // The average height is in the terraformer's local space. Transforming (0, h, 0)
                // gives its world y. The building is lifted to that y only when the sampled y is
                // lower.
                spawnPosition.y = Mathf.Max(spawnPosition.y, terraformer.transform.TransformPoint(new Vector3(0, averageHeightAtWorld, 0)).y);
                spawnedBuilding.transform.position = spawnPosition;

                RaycastHit hit;
                // Casts the building's box down from 1000 units above across the whole height. Any
                // hit on the GroundPlane or NoBuildings layers rejects the spot and destroys that
                // building.
                if (Physics.BoxCast(spawnedBuilding.transform.position + Vector3.up * 1000, buildingCollider.bounds.extents, Vector3.down, out hit, Quaternion.identity, float.PositiveInfinity, (1<<(int)Constants.PhysicsLayers.GroundPlane) | (1 << (int)Constants.PhysicsLayers.NoBuildings)))
                {
                    Destroy(spawnedBuilding);
                    continue;
                }

                // Flattens the terrain under the accepted building's footprint to the averaged
                // height it was placed on.
                terraformer.SetHeightAtWorld(buildingCollider.bounds, averageHeightAtWorld);
                successfulBuildings += 1;

            }
        }

        if(terraformer != null)
        {
            // Rebuilt once, after every height edit from placement and flattening.
            terraformer.BuildMesh();
        }
        
    }

    /// <summary>
    /// surfaceIndex is the node index along the track. subdivisionPercent runs from 0 to 1 across
    /// the strip. totalDistance is the length walked so far along the strip's centre.
    /// </summary>
    public delegate Vector3 SurfaceSubdivisionPoint(int surfaceIndex, float subdivisionPercent);
    public delegate Vector2 SurfaceSubdivisionUV(int surfaceIndex, float subdivisionPercent, float totalDistance = 0);
    public delegate Color SurfaceSubdivisionColor(int surfaceIndex, float subdivisionPercent, float totalDistance = 0);

    /// <summary>
    /// Same as the full overload, with no color list and no color function.
    /// </summary>
    public void AddSubdividedSurface(List<Vector3> verts, List<Vector2> uvs, List<int> tris, List<Vector3> normals, int count, int subDivisions, SurfaceSubdivisionPoint vertFunc, SurfaceSubdivisionUV uvFunc = null, List<Vector2> uvs2 = null, SurfaceSubdivisionUV uv2Func = null, List<Vector2> uvs3 = null, SurfaceSubdivisionUV uv3Func = null, List<Vector2> uvs4 = null, SurfaceSubdivisionUV uv4Func = null, bool closed = true, bool wackyClamp = false)
    {
        AddSubdividedSurface(verts, uvs, tris, normals, null, count, subDivisions, vertFunc, uvFunc, uvs2, uv2Func, uvs3, uv3Func, uvs4, uv4Func, null, closed, wackyClamp);
    }

    /// <summary>
    /// Appends one strip of quads to the shared lists. For node indices 0, step, 2·step, … below
    /// count, it samples subDivisions + 1 points across and stitches each ring to the previous one
    /// with two triangles per segment. For example, count 10, step 4 and subDivisions 2 give rings
    /// at 0, 4 and 8, which is 9 vertices and 8 triangles. Closing adds 4 more triangles that join
    /// ring 8 back to ring 0. Indices are offset by the existing vertex count, so several surfaces
    /// can share one set of lists.
    /// </summary>
    public void AddSubdividedSurface(List<Vector3> verts, List<Vector2> uvs, List<int> tris, List<Vector3> normals, List<Color> colors, int count, int subDivisions, SurfaceSubdivisionPoint vertFunc, SurfaceSubdivisionUV uvFunc = null, List<Vector2> uvs2 = null, SurfaceSubdivisionUV uv2Func = null, List<Vector2> uvs3 = null, SurfaceSubdivisionUV uv3Func = null, List<Vector2> uvs4 = null, SurfaceSubdivisionUV uv4Func = null, SurfaceSubdivisionColor colorFunc = null, bool closed = true, bool wackyClamp = false)
    {
        if(uvFunc == null)
        {
            // Default UV puts u at 1 and runs v from 1 down to 0 across the strip.
            uvFunc = ((i, j, dist) => {
                return new Vector2(1, Mathf.Lerp(1, 0, j));
            });
        }

        if(colorFunc == null)
        {
            colorFunc = ((i, j, dist) => {
                return Color.white;
            });
        }

        int subDivisionsP1 = subDivisions + 1;
        // Ring stride: each ring adds subDivisions + 1 vertices, so the previous ring starts this
        // many indices back.
        int subDivisionsIndex = subDivisionsP1;
        
        // The first vertex of this surface is remembered so the closing triangles can join back to
        // it.
        int firstIndex = verts.Count;
        int currentIndex = firstIndex;

        // Rolling pair of rings: verts1 holds the previous ring and verts2 the ring being
        // generated.
        Vector3[] verts1 = new Vector3[subDivisionsP1];
        Vector3[] verts2 = new Vector3[subDivisionsP1];

        bool isClamped = false;
        float totalDistanceTraveled = 0f;
        // The loop has no exit condition of its own. It stops when i reaches count, unless
        // wackyClamp allows one extra ring at exactly i = count.
        for (int i = 0; ;)
        {
            if(i >= count)
            {
                if(isClamped || !wackyClamp)
                {
                    break;
                }
                i = count;
                isClamped = true;
            }

            int i1 = rail.WrapListIndex(i);
            
            //shift vert array
            for(int j = 0; j < subDivisionsP1; j++)
            {
                verts1[j] = verts2[j];
            }
            //regenerate vert 2 array
            for(int j = 0; j < subDivisionsP1; j++)
            {
                verts2[j] = vertFunc(i, (float)j / (float)subDivisions);
            }

            //calculate distanceTraveled
            if (i > 0)
            {
                if (subDivisions % 2 == 0)
                {
                    totalDistanceTraveled += Vector3.Distance(verts1[subDivisions / 2], verts2[subDivisions / 2]);
                } else
                {
                    totalDistanceTraveled += Vector3.Distance((verts1[subDivisions / 2] + verts1[subDivisions / 2 + 1]) / 2, (verts2[subDivisions / 2] + verts2[subDivisions / 2 + 1]) / 2);
                }
            }

            //write vert 2 array
            for (int j = 0; j < subDivisionsP1; j++)
                {
                    // Stored in this object's local space. Meshes built from these lists must be
                    // placed under a transform matching this one.
                    verts.Add(transform.InverseTransformPoint(verts2[j]));
                    uvs.Add(uvFunc(i, (float)j / (float)subDivisions, totalDistanceTraveled));

                    if(colors != null)
                    {
                        colors.Add(colorFunc(i, (float)j / (float)subDivisions, totalDistanceTraveled));
                    }
                    if (uvs2 != null && uv2Func != null)
                    {
                        uvs2.Add(uv2Func(i, (float)j / (float)subDivisions, totalDistanceTraveled));
                    }
                    if (uvs3 != null && uv3Func != null)
                    {
                      uvs3.Add(uv3Func(i, (float)j / (float)subDivisions, totalDistanceTraveled));
                    }
                    if (uvs4 != null && uv4Func != null)
                    {
                      uvs4.Add(uv4Func(i, (float)j / (float)subDivisions, totalDistanceTraveled));
                    }
                }

                //make triangles
                if (i > 0)
                {
                    // Each quad joins vertex j and j+1 of the previous ring with the same pair on
                    // the current ring. With stride 9 and currentIndex 9, the first quad is (0, 9,
                    // 1) and (1, 9, 10).
                    for (int j = 0; j < subDivisions; j++)
                    {
                        tris.Add(currentIndex - subDivisionsIndex + j);
                        tris.Add(currentIndex + j);
                        tris.Add(currentIndex - subDivisionsIndex + (j + 1) % subDivisionsIndex);

                        tris.Add(currentIndex - subDivisionsIndex + (j + 1) % subDivisionsIndex);
                        tris.Add(currentIndex + j);
                        tris.Add(currentIndex + (j + 1) % subDivisionsIndex);
                    }
                }

                //raise current index
                currentIndex += subDivisionsP1;

            // Advances by the shared step field, not by 1. Changing step changes the vertex
            // density of every surface built afterwards.
            i += step;
        }

        // Joins the last emitted ring back to the first with the same winding, which makes a loop
        // for closed circuits.
        if (closed)
        {
            for (int j = 0; j < subDivisions; j++)
            {
                tris.Add(currentIndex - subDivisionsIndex + j);
                tris.Add(firstIndex + j);
                tris.Add(currentIndex - subDivisionsIndex + (j + 1) % subDivisionsIndex);

                tris.Add(currentIndex - subDivisionsIndex + (j + 1) % subDivisionsIndex);
                tris.Add(firstIndex + j);
                tris.Add(firstIndex + (j + 1) % subDivisionsIndex);
            }
        }
    }


    private const int DEFAULT_LIST_CAPACITY = 30000;

    /// <summary>
    /// Centre points per node, index-aligned with lefts and rights. Smoothing of the edges later
    /// overwrites them with midpoints.
    /// </summary>
    private List<Vector3> middles = new List<Vector3>();
    /// <summary>
    /// Per-node width multipliers resampled to the mesh node count, filled by InitialiseWidthsList.
    /// </summary>
    private List<float> widths = new List<float>(DEFAULT_LIST_CAPACITY);
    private Mesh mesh;
    private MeshCollider meshCollider;
    private Renderer renderer;
    /// <summary>
    /// Scratch buffers reused by the main road, minimap and edge-highlight meshes. Each build
    /// clears them first.
    /// </summary>
    private List<Vector3> verts = new List<Vector3>();
    private List<Vector2> uvs = new List<Vector2>();
    private List<int> tris = new List<int>();
    private List<Vector3> norms = new List<Vector3>();
    private List<Vector2> uvs2 = new List<Vector2>();
    private List<Vector2> uvs3 = new List<Vector2>();
    private List<Vector2> uvs4 = new List<Vector2>();
    
    public ArenaController arenaController;

    [HideInInspector] public Material chasingLineTrackEffectMaterial;
    public GameObject trackEdgeTeleporterPrefab;
    
    /// <summary>
    /// Resets each middle to the midpoint of its smoothed edges and copies it into nodes, which is
    /// the caller's list and so changes the rail's finalNodes. If either edge list differs in
    /// length from middles, it logs an error and changes nothing.
    /// </summary>
    public void RecreateMiddles(List<Vector3> lefts, List<Vector3> rights, List<Vector3> nodes)
    {
        if (lefts.Count != middles.Count
            || rights.Count != middles.Count)
        {
            Debug.LogError("Something broken in RecreateMiddles");
            return;
        }

        for (int i = 0; i < lefts.Count; i++)
        {
            middles[i] = (lefts[i] + rights[i]) / 2.0f;
            nodes[i] = middles[i];
        }
    }
    
    /// <summary>
    /// Averages four uniform samples, which gives a value in [0, 1] clustered around 0.5. Values
    /// below 0.5 become 1 − v, and the rest become 1 + (v − 0.5), so multipliers stay in [0.5,
    /// 1.5]. For example, 0.3 gives 0.7 and 0.8 gives 1.3. When the flag is false, existing
    /// multipliers are left as they are.
    /// </summary>
    public void RandomizeNodeWidths(bool variableWidthRandom)
    {
        if(variableWidthRandom)
        {
            for (int i = 0; i < rail.railNodes.Count; i++)
            {            
                float newWidth = (Random.value + Random.value + Random.value + Random.value) / 4f;
                if(newWidth < .5f)
                {
                    rail.railNodes[i].trackWidthMultiplier = (1 - newWidth);
                }
                else
                {
                    rail.railNodes[i].trackWidthMultiplier = (1 + (newWidth - .5f));
                }
            }
        }
    }

    /// <summary>
    /// Resamples rail node multipliers to count entries by linear interpolation between
    /// neighbouring nodes, with the last node blending into node 0. For example, 10 rail nodes and
    /// count 40 give entry 5 a floatIndex of 1.25, which is a quarter of the way from node 1 to
    /// node 2.
    /// </summary>
    public void InitialiseWidthsList(int count)
    {
        RandomizeNodeWidths(trackWidthRow.selected.isVariable);

        widths.Clear();
        widths.Capacity = count;
          for (int i = 0; i < count; i++)
          {
              float floatIndex = rail.railNodes.Count * (i / (float)count);
              int lowerIndex = (int)floatIndex;
              float lerp = floatIndex - lowerIndex;
              RailNode node1 = rail.railNodes[lowerIndex];
              RailNode node2 = rail.railNodes[(lowerIndex+1)%rail.railNodes.Count];
              // Arena tracks get a fixed 0.01 multiplier, which pulls both edges nearly onto the
              // centre line.
              if(isArena)
              {
                widths.Add(0.01f);
              }
              else
              {
                widths.Add(Mathf.Lerp(node1.trackWidthMultiplier, node2.trackWidthMultiplier, lerp));
              }
          }
    }

    public float GetWidthAtIndex(int index)
    {
        // The index is wrapped first, so indices past either end of the track read the matching
        // wrapped entry.
        index = rail.WrapListIndex(index);
        return widths[index];
    }

    /// <summary>
    /// Truncates the fractional index, faces toward the next rail point, and shifts sideways by
    /// width × multiplier. The 0–1 percent is remapped to −1…1: 0.5 stays centred, while 1 with
    /// width 20 and multiplier 1 moves 20 units along the rotated right axis.
    /// </summary>
    public PositionRotation GetPositionAndDirectionAtIndexWithWidthOffset(float index, float widthOffsetPercent = 0.5f)
    {
        PositionRotation positionRotation = new PositionRotation();
        int indexInt = (int)index;
        positionRotation.position = rail.GetRailPoint(indexInt);
        positionRotation.rotation = Quaternion.LookRotation(rail.GetRailPoint(rail.WrapListIndex(indexInt + 1)) - positionRotation.position);
        widthOffsetPercent = widthOffsetPercent * 2 - 1;
        positionRotation.position += positionRotation.rotation * Vector3.right * widthOffsetPercent * GetWidthAtIndex(indexInt) * width;
        return positionRotation;
    }

    /// <summary>
    /// Builds four strips into one mesh: the driving surface, an underside roadHeight below it, and
    /// vertical faces down the left and right edges. The result is assigned to both the renderer
    /// and the collider. It then creates a separate minimap mesh and a pair of thin edge-highlight
    /// strips.
    /// </summary>
    public void MakeRoadMesh(bool trackIsLooped)
    {
        int pts = rail.totalNodes;

        int roadSubDiv = 8;
        int roadSubDivP1 = roadSubDiv + 1;

        //------ MAIN MESH ---------------------------------

        verts.Clear();
        uvs.Clear();
        tris.Clear();
        norms.Clear();
        uvs2.Clear();
        uvs3.Clear();
        uvs4.Clear();

        AddSubdividedSurface(
            verts, uvs, tris, norms,
            pts, roadSubDiv,
            new SurfaceSubdivisionPoint((i, j) => {
                // Interpolates from rights to lefts. The main UV is the point's world x/z, so the
                // road texture is mapped in world space.
                return Vector3.Lerp(rights[i], lefts[i], j);
            }),
            new SurfaceSubdivisionUV((i, j, totalDistance) => {
                Vector3 mid = Vector3.Lerp(rights[i], lefts[i], j);
                return new Vector2(mid.x, mid.z);
            }),
            uvs2,
            new SurfaceSubdivisionUV((i, j, totalDistance) => {
                // j is a float, so this is float division: u runs from 0 to 0.125 across the road,
                // and v is the node index.
                return new Vector2(j / roadSubDiv, i);
            }),
            null, null, null, null,
            trackIsLooped, wackyClamp: false);

        //edge mesh
        AddSubdividedSurface(
            verts, uvs, tris, norms,
            pts, roadSubDiv,
            new SurfaceSubdivisionPoint((i, j) => {
                // Runs from lefts to rights, the reverse of the top surface, so its triangles wind
                // the opposite way. No UV function is passed, so the default one fills uvs.
                return Vector3.Lerp(lefts[i] + new Vector3(0f, -roadHeight, 0f), rights[i] + new Vector3(0f, -roadHeight, 0f), j);
            }),
            null, uvs2,
            new SurfaceSubdivisionUV((i, j, totalDistance) => {
                return Vector2.zero;
            }), null, null, null, null, 
            trackIsLooped, wackyClamp: false);


        //bottom
        AddSubdividedSurface(
            verts, uvs, tris, norms,
            pts, 1,
            new SurfaceSubdivisionPoint((i, j) => {
                // Single-segment vertical strip from each left edge point down by roadHeight.
                return Vector3.Lerp(lefts[i], lefts[i] + new Vector3(0f, -roadHeight, 0f), j);
            }),
            new SurfaceSubdivisionUV((i, j, totalDistance) => {
                return Vector2.zero;
            }), uvs2,
            new SurfaceSubdivisionUV((i, j, totalDistance) => {
                return Vector2.zero;
            }),
            null, null, null, null, 
            trackIsLooped, wackyClamp: false);


        //top
        AddSubdividedSurface(
            verts, uvs, tris, norms,
            pts, 1,
            new SurfaceSubdivisionPoint((i, j) => {
                // Single-segment vertical strip on the right edge, running from the lowered point
                // up to the edge.
                return Vector3.Lerp(rights[i] + new Vector3(0f, -roadHeight, 0f), rights[i], j);
            }),
            new SurfaceSubdivisionUV((i, j, totalDistance) => {
                return Vector2.zero;
            }), uvs2,
            new SurfaceSubdivisionUV((i, j, totalDistance) => {
                return Vector2.zero;
            }), 
            null, null, null, null,
            trackIsLooped, wackyClamp : false);

        {
            // Every surface above adds a uvs2 entry per vertex, so uv2 matches the vertex count
            // when assigned.
            mesh.Clear();

            mesh.vertices = verts.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.uv2 = uvs2.ToArray();
            mesh.triangles = tris.ToArray();
            mesh.normals = norms.ToArray();

            mesh.RecalculateBounds();
            mesh.RecalculateNormals();

            List<Vector3> returnedNormals = new List<Vector3>(verts.Count);
            mesh.GetNormals(returnedNormals);

            renderer.material = trackMat;
            // The same mesh instance is used for collisions, so the road's physical shape matches
            // what is drawn.
            meshCollider.sharedMesh = mesh;
        }

        //------ MINIMAP --------------------

        {
            // A new minimap object is instantiated on every call. It holds only the top surface,
            // with UV (across, node index), and copies this object's position and scale.
            GameObject minimapObj = Instantiate(minimapPrefab);
            minimapObj.name = "Minimap";
            MeshFilter minimapMeshFilter = minimapObj.GetComponent<MeshFilter>();
            Mesh minimapMesh = minimapMeshFilter.mesh;
            verts.Clear();
            uvs.Clear();
            tris.Clear();

            AddSubdividedSurface(
                verts, uvs, tris, null,
                pts, roadSubDiv,
                new SurfaceSubdivisionPoint((i, j) => {
                    return Vector3.Lerp(rights[i], lefts[i], j);
                }),
                new SurfaceSubdivisionUV((i, j, totalDistance) => {
                    return new Vector2(j, i);
                }),
                null, null, null, null, null, null,
                trackIsLooped, wackyClamp: false);

            minimapMesh.vertices = verts.ToArray();
            minimapMesh.uv = uvs.ToArray();
            minimapMesh.triangles = tris.ToArray();

            minimapMesh.RecalculateBounds();
            minimapMesh.RecalculateNormals();

            minimapObj.transform.position = transform.position;
            minimapObj.transform.localScale = transform.localScale;
        }
        
        //------ XRAY EDGE --------------------

        {
            // Two strips covering the outer 1% of the width at each edge: the first spans 0 to
            // 0.01 of the way from rights, the second 0.99 to 1.0 toward lefts. The object is
            // raised 0.01 above the track.
            GameObject xrayEdgeObj = Instantiate(xrayEdgePrefab);
            xrayEdgeObj.name = "Track Edge Xray";
            MeshFilter xrayMeshFilter = xrayEdgeObj.GetComponent<MeshFilter>();
            Mesh xrayMesh = xrayMeshFilter.mesh;
            verts.Clear();
            uvs.Clear();
            tris.Clear();

            AddSubdividedSurface(
                verts, uvs, tris, null,
                pts, 1,
                new SurfaceSubdivisionPoint((i, j) => {
                    return Vector3.Lerp(rights[i], lefts[i], j * 0.01f);
                }),
                new SurfaceSubdivisionUV((i, j, totalDistance) => {
                    return new Vector2(j, i);
                }),
                null, null, null, null, null, null,
                trackIsLooped, wackyClamp: false);

            AddSubdividedSurface(
                verts, uvs, tris, null,
                pts, 1,
                new SurfaceSubdivisionPoint((i, j) => {
                    return Vector3.Lerp(rights[i], lefts[i], 0.99f + j * 0.01f);
                }),
                new SurfaceSubdivisionUV((i, j, totalDistance) => {
                    return new Vector2(j, i);
                }),
                null, null, null, null, null, null,
                trackIsLooped, wackyClamp: false);
            

            MeshRenderer renderer = xrayEdgeObj.GetComponent<MeshRenderer>();

            xrayMesh.vertices = verts.ToArray();
            xrayMesh.uv = uvs.ToArray();
            xrayMesh.triangles = tris.ToArray();

            xrayMesh.RecalculateBounds();
            xrayMesh.RecalculateNormals();

            xrayEdgeObj.transform.position = transform.position + new Vector3(0,0.01f,0);
            xrayEdgeObj.transform.localScale = transform.localScale;
        }
        
    }

    /// <summary>
    /// Reads the wall modifiers and builds left, right and middle walls as children. In arena mode,
    /// only the call with side 1 runs.
    /// </summary>
    private void MakeWallMeshesAsChildren(bool trackIsLooped)
    {
        float likelihoodLeft = trackWallsLeftRow.selected.likelihoodPercent;
        float likelihoodRight = trackWallsRightRow.selected.likelihoodPercent;
        float likelihoodMiddle = trackWallsMiddleRow.selected.likelihoodPercent;
        WorldModifierTrackWallsShape.WallShape wallShape = trackWallsShapeRow.selected.wallShape;
        WorldModifierTrackWallsGapEffect.Type wallGaps = trackWallsGapEffectRow.selected.type;
        bool syncGaps = trackWallsGapEffectRow.selected.type == WorldModifierTrackWallsGapEffect.Type.Teleport;

        // Teleport gaps need matching gaps on both sides, so both likelihoods become their mean.
        // For example, 40 and 60 both become 50.
        if (syncGaps)
        {
            likelihoodLeft = (likelihoodLeft + likelihoodRight) / 2.0f;
            likelihoodRight = likelihoodLeft;
        }

        wallHeight = 2.0f * trackWallsHeightRow.selected.height;


        // The random state is captured before the first wall. Restoring it before the second call
        // makes that call start from the same random sequence.
        Random.State randomStateLeft = Random.state;
        if (!isArena)
        {
            TrackWallGenerator.GenerateWallMeshesAsChildren(transform, middles, lefts, wallWidth, wallHeight, wallShape, wallGaps, -1f, likelihoodLeft, trackIsLooped);
        }
        if(syncGaps)
        {
            Random.state = randomStateLeft;
        }
        TrackWallGenerator.GenerateWallMeshesAsChildren(transform, middles, lefts, wallWidth, wallHeight, wallShape, wallGaps, 1f, likelihoodRight, trackIsLooped);

        if(!isArena)
        {
            TrackWallGenerator.GenerateWallMeshesAsChildren(transform, middles, lefts, wallWidth, wallHeight, wallShape, wallGaps, 0f, likelihoodMiddle, trackIsLooped, true);
        }
    }

    /// <summary>
    /// Only in non-arena Teleport gap mode. A living vehicle whose anchor is farther from its
    /// node's centre point than half the edge-to-edge width there is mirrored through that point,
    /// provided its cooldown is below 0. For example, with the node at the origin, width 20 and the
    /// vehicle at x 12, it moves to x −12.
    /// </summary>
    public void CheckForTeleport(VehicleController vehicle)
    {
        if (GameEventSingleton<LevelManager>.instance.isArena)
        {
            return;
        }

        if (!vehicle.isAlive)
        {
            return;
        }

        if(trackWallsGapEffectRow.selected.type != WorldModifierTrackWallsGapEffect.Type.Teleport)
        {
            return;
        }

        Vector3 playerNodeWorldPosition = vehicle.player.nodeIndexDistanceFromStartingGridPosition.GetWorldPosition(0);
        int currentNodeIndex = vehicle.player.nodeIndexDistanceFromStartingGridPosition.currentNodeIndexAsInt;
        float playerDistanceToCenter = Vector3.Distance(playerNodeWorldPosition, vehicle.player.vehicleBodies.current.anchorCenter.position);
        // currentNodeIndex indexes lefts and rights directly without wrapping, so it has to lie
        // within the generated node count.
        float widthAtIndex = Vector3.Distance(lefts[currentNodeIndex], rights[currentNodeIndex]);


        if (playerDistanceToCenter > widthAtIndex/2 && vehicle.teleportCooldown < 0)
        {
            // The offset is taken from vehicle.transform, while the distance test above uses the
            // anchor centre. The new position reflects that offset through the node point.
            Vector3 oldPosition = playerNodeWorldPosition - vehicle.transform.position;
            vehicle.transform.position = playerNodeWorldPosition + oldPosition;
            vehicle.teleportCooldown = 0.1f;
        }
    }

    /// <summary>
    /// Returns whichever edge point is nearer to the reference point, by squared distance. Arena
    /// tracks always use the left edge. The normal points from the chosen edge toward the opposite
    /// one, which is into the track.
    /// </summary>
    public void GetEdgePointAndNormal(int index, Vector3 pointOfReference, out Vector3 point, out Vector3 normal)
    {
        bool checkLeft = Vector3.SqrMagnitude(pointOfReference - lefts[index]) < Vector3.SqrMagnitude(pointOfReference - rights[index]);
        if(isArena)
        {
            checkLeft = true;
        }
        point = (checkLeft ? lefts[index] : rights[index]);
        normal = (checkLeft ? (rights[index] - lefts[index]).normalized : (lefts[index] - rights[index]).normalized);
    }

    /// <summary>
    /// Edge points per node in rail order, filled by GenerateMesh and read by all mesh lambdas and
    /// placement code.
    /// </summary>
    private List<Vector3> lefts = new List<Vector3>(DEFAULT_LIST_CAPACITY);
    private List<Vector3> rights = new List<Vector3>(DEFAULT_LIST_CAPACITY);

    /// <summary>
    /// Computes edge points for each node from the direction to the next node, scaled by width ×
    /// multiplier. On non-arena tracks, it sanitizes and smooths the edges, recentres the nodes and
    /// builds the road mesh. Walls are built in both modes.
    /// </summary>
    public void GenerateMesh(List<Vector3> nodes, int count, bool trackIsLooped)
    {
        rights.Clear();
        lefts.Clear();
        middles.Clear();

        InitialiseWidthsList(count);

        // Nodes
        for (int i = 0; i < count; i++)
        {
            int iA = rail.WrapListIndex(i);
            int iB = rail.WrapListIndex(i+1);

            float w = width * widths[iA];

            Vector3 nowPt = nodes[iA];
            // Height scaling applies to both points used for the direction. The stored middle
            // keeps the scaled y, while nodes keeps its original y until RecreateMiddles
            // overwrites it.
            nowPt.y = nowPt.y * trackHeighthRow.selected.height;
            Vector3 nextPt = nodes[iB];
            nextPt.y = nextPt.y * trackHeighthRow.selected.height;
            Vector3 dir = (nextPt - nowPt).normalized;
            // The flat variant rotates the direction 90° in the x/z plane: heading +z gives side
            // (−1, 0, 0), so rights lie at −x and lefts at +x of the node. The side vector is not
            // normalized, so its length is the horizontal part of dir.
            Vector3 side = !makeCamberedCorners ? new Vector3(-dir.z, 0, dir.x) : new Vector3(-dir.z, dir.y, dir.x);
            Vector3 rightPt = nowPt + side * w;
            Vector3 leftPt = nowPt - side * w;
            rights.Add(rightPt);
            lefts.Add(leftPt);
            middles.Add(nowPt);
        }

        if (!isArena)
        {
            // Reversed sections are removed from each edge first, then the edges are smoothed
            // twice. When corners are not cambered, each pass also smooths the two edges together.
            TrackSanitizer.RemoveReversedSections(lefts, middles);
            TrackSanitizer.RemoveReversedSections(rights, middles);
            TrackSanitizer.Smooth(lefts);
            TrackSanitizer.Smooth(rights);
            if (!makeCamberedCorners)
            {
                TrackSanitizer.Smooth(lefts, rights);
            }
            TrackSanitizer.Smooth(lefts);
            TrackSanitizer.Smooth(rights);
            if (!makeCamberedCorners)
            {
                TrackSanitizer.Smooth(lefts, rights);
            }

            RecreateMiddles(lefts, rights, nodes);

            MakeRoadMesh(trackIsLooped);
        }

        // Arena walls are built from every node rather than every step-th node. The stride is put
        // back afterwards for later surfaces.
        int oldStep = step;
        if(isArena)
        {
            step = 1;
        }
        MakeWallMeshesAsChildren(trackIsLooped);
        step = oldStep;
    }

    /// <summary>
    /// Replaces every existing checkpoint. Each new one gets a spawn grid behind it, built
    /// backwards along the rail, and a starting-line mesh parented to this track.
    /// </summary>
    private void PlaceCheckpoints(int numberOfCheckpoints, bool trackIsLooped)
    {
        int pts = rail.totalNodes;

        startingLines.Clear();
        foreach (Transform obj in CheckpointManager.instance.transform)
        {
            Destroy(obj.gameObject);
        }
        CheckpointManager.instance.transform.localScale = Vector3.one;
        CheckpointManager.instance.checkpoints = new Checkpoint[numberOfCheckpoints];
        for (int i = 0; i < numberOfCheckpoints; i++)
        {
            Checkpoint newCheckpoint = Instantiate(checkpointPrefab);
            // Integer division, because all three operands are ints. With 1000 nodes and 3
            // checkpoints, this gives 0, 333 and 666.
            float startT = i * pts / numberOfCheckpoints;
            if(!trackIsLooped)
            {
                // Open tracks spread checkpoints from node 20 to pts − 20. With 1000 nodes and 3
                // checkpoints, this gives 20, 500 and 980. Max(1, …) avoids dividing by zero when
                // there is a single checkpoint.
                startT = i * (pts - 40) / Mathf.Max(1, numberOfCheckpoints - 1) + 20;
            }
            // The node where the checkpoint sits, kept before startT is walked backwards for the
            // grid. The starting line is drawn from here.
            int startIndex = (int)startT;

            newCheckpoint.transform.position = rail.GetRailPoint(rail.WrapListIndex(startT)) + new Vector3(0, 1f, 0);
            newCheckpoint.transform.LookAt(rail.GetRailPoint(rail.WrapListIndex(startT + 1)) + new Vector3(0, 1f, 0));
            newCheckpoint.transform.parent = CheckpointManager.instance.transform;
            newCheckpoint.transform.localScale = new Vector3(1f, 1f, 1f);
            newCheckpoint.name = newCheckpoint.name + i;
            // A slot must be at least this far from the slot directly ahead of it in the previous
            // row.
            float rowPushBack = 10;
            int countInRow = spawnCountInRowRow.selected.countInEachRow;
            float rowOffset = rowPushBack * spawnStaggerRow.selected.offset;
            int playerCount = GameController.instance.numPlayers;
            // Usable width between the walls. Width 20 and wall width 3 give 34. With 2 per row,
            // spacing is 34 / max(4, 2) = 8.5.
            float spawnWidth = width * 2 - wallWidth * 2;
            float spacing = spawnWidth / Mathf.Max(4, countInRow);
            // Ceiling of players divided by per-row count: 5 players at 2 per row give 3 rows.
            int rowCount = (playerCount - 1) / countInRow + 1;
            int totalInRow = 0;
            for(int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                // The last row may be partial: with 5 players at 2 per row, the third row holds 1.
                int thisRowCount = Mathf.Min(countInRow, playerCount - rowIndex * countInRow);
                // Starting offset that centres the row. Two slots at spacing 8.5 start at −8.5,
                // which puts the slots at −4.25 and +4.25.
                float totalRowWidth = -spacing * thisRowCount / 2;
                bool tryAnotherRow = false;
                // Each attempt moves the row one node further back. startT is not reset between
                // rows, so every row starts behind the one before it. Attempts repeat until every
                // slot clears the slot ahead by rowPushBack.
                do
                {
                    tryAnotherRow = true;
                    startT--;

                    float rowStart = startT;
                    for(int j = 0; j < countInRow && tryAnotherRow != false; j++)
                    {
                        int playerIndex = rowIndex * countInRow + j;
                        if(playerIndex >= playerCount)
                        {
                            //try another row
                            break;
                        }

                        // The slot is the child at index playerIndex, so the spawn parent needs at
                        // least as many children as there are players.
                        Transform grid = newCheckpoint.singleFileSpawnLocationsParent.GetChild(playerIndex);
                        if(j == 0)
                        {
                            grid.transform.position = rail.GetRailPoint(rail.WrapListIndex(rowStart)) + new Vector3(0, 1f, 0);
                            grid.transform.LookAt(rail.GetRailPoint(rail.WrapListIndex(rowStart + 1)) + new Vector3(0, 1f, 0));
                            // The sideways offset is added in the parent's local space, after the
                            // slot has been placed on the rail and turned toward the next point.
                            grid.localPosition = grid.localPosition + new Vector3(totalRowWidth + (j + 0.5f) * spacing, 0, 0);
                        } else
                        {
                            if(rowOffset == 0)
                            {
                                grid.transform.position = rail.GetRailPoint(rail.WrapListIndex(rowStart)) + new Vector3(0, 1f, 0);
                                grid.transform.LookAt(rail.GetRailPoint(rail.WrapListIndex(rowStart + 1)) + new Vector3(0, 1f, 0));
                                grid.localPosition = grid.localPosition + new Vector3(totalRowWidth + (j + 0.5f) * spacing, 0, 0);
                            }
                            else
                            {
                                //move up behind previous spawn point
                                Transform prevGrid = newCheckpoint.singleFileSpawnLocationsParent.GetChild(playerIndex - 1);
                                do
                                {
                                    rowStart--;
                                    grid.transform.position = rail.GetRailPoint(rail.WrapListIndex(rowStart)) + new Vector3(0, 1f, 0);
                                    grid.transform.LookAt(rail.GetRailPoint(rail.WrapListIndex(rowStart + 1)) + new Vector3(0, 1f, 0));
                                    grid.localPosition = grid.localPosition + new Vector3(totalRowWidth + (j + 0.5f) * spacing, 0, 0);
                                } while (Vector3.Distance(prevGrid.transform.position, grid.position) < Mathf.Sqrt(spacing * spacing + rowOffset * rowOffset));
                            }
                        }
                        
                        if (rowIndex > 0)
                        {
                            Transform otherGrid = newCheckpoint.singleFileSpawnLocationsParent.GetChild(playerIndex - countInRow);
                            // Any slot closer than rowPushBack to the slot countInRow positions
                            // earlier fails the attempt, and the whole row is retried one node
                            // back.
                            tryAnotherRow &= Vector3.Distance(otherGrid.transform.position, grid.position) >= rowPushBack;
                        }

                    }
                } while(tryAnotherRow == false);
            }

            // Every formation field points at the same single-file parent, so all formations use
            // the slots computed above.
            newCheckpoint.landRushSpawnLocationsParent = newCheckpoint.singleFileSpawnLocationsParent;
            newCheckpoint.twoByTwoSpawnLocationsParent = newCheckpoint.singleFileSpawnLocationsParent;
            newCheckpoint.twoByTwoStaggeredSpawnLocationsParent = newCheckpoint.singleFileSpawnLocationsParent;
            newCheckpoint.fourAcrossStaggeredSpawnLocationsParent = newCheckpoint.singleFileSpawnLocationsParent;

            CheckpointManager.instance.checkpoints[i] = newCheckpoint;

            List<Vector3> verts1 = new List<Vector3>();
            List<Vector2> uvs1 = new List<Vector2>();
            List<int> tris1 = new List<int>();
            List<Color> colors1 = new List<Color>();

            // The line spans 5 nodes from the checkpoint's node, with 20 subdivisions, and is not
            // closed. With step 4, only offsets 0 and 4 form rings. V is the distance travelled,
            // so texture density follows real length.
            AddSubdividedSurface(
                verts1, uvs1, tris1, null, colors1,
                5, 20,
                new SurfaceSubdivisionPoint((nodeIndexOffset, j) => {
                    // Wrapped, because the checkpoint node plus an offset can run past the last
                    // node.
                    int index = rail.WrapListIndex(startIndex + nodeIndexOffset);
                    return Vector3.Lerp(rights[index], lefts[index], j) + new Vector3(0, 0.01f, 0);
                }),
                new SurfaceSubdivisionUV((nodeIndexOffset, j, totalDistance) => {
                        return new Vector2(j, totalDistance);
                    }), null, null, null, null, null, null, null,
                    false, false
            );

            GameObject startingLine = Instantiate(startingLinePrefab);
            startingLine.transform.localPosition = Vector3.zero;
            // Drops the 7-character "(Clone)" suffix that Instantiate appends and puts the
            // checkpoint index in its place.
            startingLine.name = startingLine.name.Substring(0, startingLine.name.Length - 7) + i;
            MeshRenderer renderer = startingLine.GetComponent<MeshRenderer>();


            Mesh mesh = startingLine.GetComponent<MeshFilter>().mesh;
            
            mesh.vertices = verts1.ToArray();
            mesh.uv = uvs1.ToArray();
            mesh.triangles = tris1.ToArray();
            mesh.colors = colors1.ToArray();

            mesh.RecalculateBounds();
            mesh.RecalculateNormals();

            startingLine.GetComponent<MeshCollider>().sharedMesh = mesh;
            // Vertices are in this track's local space, so the line is parented here with zero
            // offset and unit scale.
            startingLine.transform.parent = transform;
            startingLine.transform.localPosition = Vector3.zero;
            startingLine.transform.localScale = Vector3.one;

            startingLines.Add(startingLine.GetComponent<StartingLine>());
        }
    }


    /// <summary>
    /// Clears existing pickup groups and LevelManager's pickup list, then places numberOfPickups
    /// groups evenly along the rail. Each group holds a row of pickup points spread across the
    /// road.
    /// </summary>
    private void PlacePickups(int numberOfPickups, bool trackIsLooped)
    {
        int pts = rail.totalNodes;

        Transform pickupParent = pickupsParent;


        List<PickupPoint> pickupPoints = GameEventSingleton<LevelManager>.instance.GetPickupPoints();

        foreach (Transform obj in pickupParent)
        {
            Destroy(obj.gameObject);
        }
        pickupPoints.Clear();

        for (int i = 0; i < numberOfPickups; i++)
        {
            GameObject newPickupParent = new GameObject();
            PickupGroup pickupGroup = newPickupParent.AddComponent<PickupGroup>();

            newPickupParent.transform.name = "Pickup Group";
            // Float division, so groups sit 0.2 of an interval past each even split. With 1000
            // nodes and 4 groups, this gives 50, 300, 550 and 800.
            float startT = (i + 0.2f) * pts / numberOfPickups;
            newPickupParent.transform.position = rail.GetRailPoint(rail.WrapListIndex(startT)) + new Vector3(0, 1f, 0);
            newPickupParent.transform.LookAt(rail.GetRailPoint(rail.WrapListIndex(startT + 1)) + new Vector3(0, 1f, 0));
            newPickupParent.transform.parent = pickupParent.transform;
            newPickupParent.transform.localScale = new Vector3(1f, 1f, 1f);
            pickupGroup.SelectNextGroupPickup();
            float thisWidth = GetWidthAtIndex((int)startT) * width;
            float pickupSpacing = 7.5f;
            int pickupPointCount = powerupNumberRow.selected.count;
            for (int j = 0; j < pickupPointCount; j++)
            {
                

                PickupPoint newPickupPoint = Instantiate(pickupPointPrefab);
                newPickupPoint.transform.parent = newPickupParent.transform;
                // For a count of 3 with edge room 12.5 (width 20 × 1 − 7.5), the points sit at
                // −12.5, 0 and 12.5 across the group.
                float p = j / (pickupPointCount - 1f);
                float z = Mathf.Lerp(-(thisWidth - pickupSpacing), thisWidth - pickupSpacing, p);
               
                // A single point would divide zero by zero above, so its position is set directly
                // to 0.5.
                if(pickupPointCount == 1)
                {
                    z = .5f;
                }
                newPickupPoint.transform.localPosition = new Vector3(z, 0, 0);
                newPickupPoint.transform.localScale = Vector3.one * powerupSizeRow.selected.size;

                pickupPoints.Add(newPickupPoint);
                newPickupPoint.pickupGroup = pickupGroup;
                pickupGroup.pickupPoints.Add(newPickupPoint);
            }
            pickupGroup.SetAllPointsToGroupPickupIfNecessary(true);

        }
    }

    /// <summary>
    /// Marks only the line whose index matches as current. An index outside the list clears every
    /// line.
    /// </summary>
    public void SetStartingLine(int checkpointIndex)
    {
        for (int i = 0; i < startingLines.Count; i++)
        {
            startingLines[i].SetCurrent(i == checkpointIndex);
        }
    }

}
