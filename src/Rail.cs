/*
 * Samples a smooth path through child RailNode objects and answers position queries against it.
 * InterpolateNewNodes turns railNodes into dense Catmull-Rom or control-point curve samples, then
 * resamples them every spread units into finalRailNodes, which every lookup indexes. Outside arena
 * levels, nearest-index queries first read a flattened grid built by the InitCache coroutine, then
 * refine within a small window of neighbours; arena levels scan finalRailNodes directly.
 * Fractional indices address points between samples, with GetRailPoint interpolating linearly and
 * wrapping past the end to index 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rail : MonoBehaviour {
    public System.Collections.Generic.List<RailNode> railNodes;

    /// <summary>
    /// Dense, evenly spaced path points; their indices are the node indices returned by the lookups
    /// below and used as t by GetRailPoint.
    /// </summary>
    List<Vector3> finalRailNodes = new List<Vector3>();
    /// <summary>
    /// Scratch list rebuilt on every gizmo draw, so editor previews never touch finalRailNodes.
    /// </summary>
    List<Vector3> gizmoRailNodes = new List<Vector3>();

    /// <summary>
    /// Filled in Awake with one entry per rail node, in railNodes order; entries are appended, not
    /// replaced.
    /// </summary>
    public List<float> chasingWallWidthMultipliers = new List<float>();

    /// <summary>
    /// Raw curve samples per world unit of straight distance between two nodes; 5 gives 50 samples
    /// for nodes 10 units apart.
    /// </summary>
    public float splineDensityMultiplier = 5;
    /// <summary>
    /// Path distance between consecutive points kept in finalRailNodes.
    /// </summary>
    public float spread = 1;

    public bool catmullrom = true;
    public bool debugDraw = false;
    public bool debugDrawPoints = false;
    public bool looped = true;

    int extra = 5;
    /// <summary>
    /// Edge length in world units of each lookup-grid cell, and the height tolerance used when
    /// choosing cached nodes.
    /// </summary>
    int scale = 5;
    /// <summary>
    /// Flattened grid of finalRailNodes indices, x varying fastest, then y, then z.
    /// </summary>
    public List<int> closestRailNodeCache = new List<int>(100000);
    private Vector3 cacheMinPoint;
    /// <summary>
    /// Cell counts per axis, stored as floats.
    /// </summary>
    public Vector3 closestRailNodeCacheSizes;

    public int totalNodes => finalRailNodes.Count;
    /// <summary>
    /// Returns the live list, so callers see later rebuilds and can modify it.
    /// </summary>
    public List<Vector3> finalNodes => finalRailNodes;

    /// <summary>
    /// Unlike Awake, clears first, so repeated calls do not stack a second copy of the path.
    /// </summary>
    public void MakePoints() {
        finalRailNodes.Clear();
        GetNodes();
        InterpolateNewNodes(railNodes, finalRailNodes, looped);
    }

    public void Awake() {
        // railNodes is refreshed from direct children only when no points exist yet; interpolation
        // then appends to finalRailNodes.
        if (finalRailNodes.Count == 0) {
            GetNodes();
        }
        InterpolateNewNodes(railNodes, finalRailNodes, looped);
        for (int i = 0; i < railNodes.Count; i++) {
            chasingWallWidthMultipliers.Add(railNodes[i].chasingWallWidthMultiplier);
        }
    }

    /// <summary>
    /// Direct children only; a child without a RailNode adds a null entry.
    /// </summary>
    void GetNodes() {
        railNodes.Clear();
        foreach (Transform child in transform) {
            railNodes.Add(child.GetComponent<RailNode>());
        }
    }
    
    [Button("Find All Nodes")]
    public void FindRailNodes() {
        railNodes.Clear();
        // Collects RailNode components on this object and all active descendants at any depth.
        GetComponentsInChildren<RailNode>(false, railNodes);
    }

    [ContextMenu("Make Random Circuit")]
    public void MakeRandomCircuit() {
        int size = 50;
        int magnitude = 150;

        for (int i = 0; i < railNodes.Count; i++) {
            // Both bounds are ints, so Random.Range returns a whole radius from 50 to 149.
            float r = Random.Range(size, magnitude);
            // Nodes sit at equal angles around the Y axis; with 10 nodes, node 3 is at 0.6π.
            float a = (Mathf.PI * 2 / railNodes.Count) * i;
            // size/8 is integer division giving 6, so heights are whole numbers from -6 to 5.
            float y = Random.Range(-size/8, size/8);
            Vector3 pos = new Vector3(Mathf.Sin(a) * r, y, Mathf.Cos(a) * r);
            railNodes[i].transform.localPosition = pos;

            // (-z, 0, x) is perpendicular to the node's horizontal offset, so the handles lie
            // along the circle; their length is 5 to 10 percent of the radius.
            Vector3 control = new Vector3(-pos.z, 0, pos.x) * Random.Range(0.05f, 0.1f);
            RailNode node = railNodes[i];
            node.constraints = RailNode.Constraints.Mirrored;
            node.controlPointA.transform.localPosition = -control;
            node.controlPointB.transform.localPosition = control;
        }
    }
    
    void OnDrawGizmos() {
        if (!debugDraw) {
            return;
        }

        Gizmos.color = Color.white;
        // When looped, the last iteration uses index Count, which ClampListIndex maps to 0,
        // closing the outline.
        for (int i = 0, l = railNodes.Count - (looped ? 0 : 1); i < l; i++) {
            // A destroyed node re-collects children and skips the rest of this draw.
            if (railNodes[i] == null) {
                GetNodes();
                return;
            }
            Gizmos.DrawLine(railNodes[ClampListIndex(i, railNodes.Count)].transform.position, railNodes[ClampListIndex(i + 1, railNodes.Count)].transform.position);
        }

        Gizmos.color = Color.green;
        gizmoRailNodes.Clear();
        // Rebuilt from current node positions so edits in the editor show immediately.
        InterpolateNewNodes(railNodes, gizmoRailNodes, looped);
        for (int i = 0, l = gizmoRailNodes.Count - (looped ? 0 : 1); i < l; i++) {
            Gizmos.DrawLine(gizmoRailNodes[ClampListIndex(i, gizmoRailNodes.Count)], gizmoRailNodes[ClampListIndex(i + 1, gizmoRailNodes.Count)]);
            if (debugDrawPoints) {
                Gizmos.DrawCube(gizmoRailNodes[ClampListIndex(i, gizmoRailNodes.Count)], Vector3.one);
            }
        }
    }

    public static void DebugDrawX(Vector3 vv, float size = .5f) {
        Debug.DrawLine(vv + new Vector3(size, 0, size), vv + new Vector3(-size, 0, -size));
        Debug.DrawLine(vv + new Vector3(-size, 0, size), vv + new Vector3(size, 0, -size));
    }

    public static void DebugDrawX(Vector3 vv, Color color, float size = .5f) {
        Debug.DrawLine(vv + new Vector3(size, 0, size), vv + new Vector3(-size, 0, -size), color);
        Debug.DrawLine(vv + new Vector3(-size, 0, size), vv + new Vector3(size, 0, -size), color);
    }

    /// <summary>
    /// Circular distance between two indices on finalRailNodes; with 100 points, indices 2 and 98
    /// give min(96, 4, 196) = 4.
    /// </summary>
    int Difference(int x, int y) {
        return Mathf.Min(Mathf.Abs(x - y), Mathf.Min(Mathf.Abs(finalRailNodes.Count + x - y), Mathf.Abs(x - (finalRailNodes.Count + y))));
    }

    /// <summary>
    /// Searches the hand-placed railNodes, not the dense points, so the result indexes railNodes.
    /// </summary>
    public int GetNearestStartingNodeIndex(Vector3 pos) {
        int nearestIndex = 0;
        float nearestSqrMagnitude = float.MaxValue;

        for (int i = 0; i < railNodes.Count; i++) {
            float dist = Vector3.SqrMagnitude(pos - railNodes[i].transform.position);
            if (dist < nearestSqrMagnitude) {
                nearestIndex = i;
                nearestSqrMagnitude = dist;
            }
        }

        return nearestIndex;
    }

    /// <summary>
    /// Brute-force scan of every dense point, used only while building the grid.
    /// </summary>
    private int GetNearestNodeIndexForCaching(Vector3 pos) {
        int nearestIndex = 0;
        float nearestSqrMagnitude = float.MaxValue;

        int nearestIndexBelow = 0;
        float nearestSqrMagnitudeBelow = float.MaxValue;

        for (int i = 0; i < finalRailNodes.Count; i++) {
            float dist = Vector3.SqrMagnitude(pos - finalRailNodes[i]);
            if (dist < nearestSqrMagnitude) {
                nearestIndex = i;
                nearestSqrMagnitude = dist;

                // A point is remembered as below only when it is also a new running nearest and
                // its height is under pos.y + scale, so the result is the last such running
                // minimum, which can differ from the nearest point meeting the height rule.
                if (finalRailNodes[i].y < pos.y + scale) {
                    nearestIndexBelow = i;
                    nearestSqrMagnitudeBelow = dist;
                }
            }
        }
        // Falls back to the overall nearest when no running minimum met the height rule; returns 0
        // when finalRailNodes is empty.
        return nearestSqrMagnitudeBelow >= float.MaxValue ? nearestIndex : nearestIndexBelow;
    }

    /// <summary>
    /// Coroutine; it must finish before CacheGet is used, because cacheMinPoint is set only at the
    /// end. Bounds of 100×20×50 give 20×4×10 = 800 cells.
    /// </summary>
    public IEnumerator InitCache(Bounds bounds, ClosestPointPreCalcData preCalcData = null) {
        int sizex = Mathf.CeilToInt(bounds.size.x / scale);
        int sizey = Mathf.CeilToInt(bounds.size.y / scale);
        int sizez = Mathf.CeilToInt(bounds.size.z / scale);

        this.closestRailNodeCacheSizes = new Vector3(sizex, sizey, sizez);
        Debug.Log("<color=#FF0000>" + closestRailNodeCacheSizes + "</color>");
        closestRailNodeCache.Clear();
        // Precalculated data is copied as is, so it must match this bounds' cell layout and the
        // current finalRailNodes.
        if (preCalcData != null && preCalcData.data != null) {
            Debug.Log("found pre-calc cache!");
            closestRailNodeCache.AddRange(preCalcData.data);
        } else {
            for (int z = 0; z < sizez; z++) {
                for (int i = 0; i < sizey; i++) {
                    for (int k = 0; k < sizex; k++) {
                        // Samples each cell's centre.
                        Vector3 cachePoint = bounds.min + new Vector3((k + 0.5f) * scale, (i + 0.5f) * scale, (z + 0.5f) * scale);
                        int index = GetNearestNodeIndexForCaching(cachePoint);
                        closestRailNodeCache.Add(index);
                    }
                }
                // Reports 70 to 95 percent load progress per z slice and yields a frame, spreading
                // the brute-force cost across frames.
                UnitySingleton<SceneLoader>.instance.SetProgress("Caching Track Lookups...", Mathf.Lerp(0.7f, 0.95f, z / (float) sizez));
                yield return new WaitForEndOfFrame();
            }
        }
        cacheMinPoint = bounds.min;
    }
    
    public int GetNearestNodeIndexAfterCacheLookup(Vector3 pos, int oldIndex, int searchSize = 5) {
        int nearestIndex = oldIndex;
        float nearestSqrMagnitude = Vector3.SqrMagnitude(pos - finalRailNodes[oldIndex]);

        // Adding Count before the modulo keeps from non-negative; with 100 points, oldIndex 2 and
        // searchSize 5, it checks indices 97 to 99 and 0 to 7, eleven points in all.
        int from = (oldIndex - searchSize + finalRailNodes.Count) % finalRailNodes.Count;
        for (int i = from; i <= from + searchSize * 2; i++) {
            int index = i % finalRailNodes.Count;
            float dist = Vector3.SqrMagnitude(pos - finalRailNodes[index]);
            if (dist < nearestSqrMagnitude) {
                nearestIndex = index;
                nearestSqrMagnitude = dist;
            }
        }
        return nearestIndex;
    }

    /// <summary>
    /// Converts pos to cell coordinates and clamps each axis, so positions outside the cached
    /// bounds read the nearest edge cell. With the origin at zero, pos (12, 3, 7) gives cell (2, 0,
    /// 1) and index 2 + 1 × sizeX × sizeY.
    /// </summary>
    public int CacheGet(Vector3 pos) {
        Vector3 c = (pos - cacheMinPoint) / scale;
        int sizevarx = Mathf.FloorToInt(Mathf.Clamp(c.x, 0, closestRailNodeCacheSizes.x - 1));
        int sizevary = Mathf.FloorToInt(Mathf.Clamp(c.y, 0, closestRailNodeCacheSizes.y - 1));
        int sizevarz = Mathf.FloorToInt(Mathf.Clamp(c.z, 0, closestRailNodeCacheSizes.z - 1));
        return closestRailNodeCache[(sizevarx + sizevary * (int)closestRailNodeCacheSizes.x) + sizevarz * (int)(closestRailNodeCacheSizes.y * closestRailNodeCacheSizes.x)];
    }

    public int GetNearestNodeIndex(Vector3 pos, int oldIndex, int maxJumpAllowed = int.MaxValue) {
        // Outside arena levels oldIndex and maxJumpAllowed are ignored; the grid supplies the
        // starting guess.
        if (!GameEventSingleton<LevelManager>.instance.isArena) {
            int cacheGet = CacheGet(pos);
            return GetNearestNodeIndexAfterCacheLookup(pos, cacheGet);
        }
        int nearestIndex = oldIndex;
        float nearestSqrMagnitude = float.MaxValue;
        // skip checking nodes if too far away
        if (maxJumpAllowed < finalRailNodes.Count / 2) {
            // Same wrapping window as GetNearestNodeIndexAfterCacheLookup, taken only when the
            // window is narrower than the whole loop.
            int from = (oldIndex - maxJumpAllowed + finalRailNodes.Count) % finalRailNodes.Count;
            for (int i = from; i <= from + maxJumpAllowed * 2; i++) {
                int index = i % finalRailNodes.Count;
                float dist = Vector3.SqrMagnitude(pos - finalRailNodes[index]);
                if (dist < nearestSqrMagnitude) {
                    nearestIndex = index;
                    nearestSqrMagnitude = dist;
                }
            }
        } else {
            // Full scan restricted by circular distance; with the default int.MaxValue every point
            // qualifies. If none qualifies, oldIndex is returned.
            for (int i = 0; i < finalRailNodes.Count; i++) {
                float dist = Vector3.SqrMagnitude(pos - finalRailNodes[i]);
                if (dist < nearestSqrMagnitude && Difference(oldIndex, i) < maxJumpAllowed) {
                    nearestIndex = i;
                    nearestSqrMagnitude = dist;
                }
            }
        }

        return nearestIndex;
    }

    /// <summary>
    /// Compares only the two immediate neighbours of firstNearestIndex, wrapping at both ends, and
    /// returns the closer one.
    /// </summary>
    public int GetSecondNearestNodeIndex(Vector3 pos, int firstNearestIndex) {
        int nearestIndex = -1;
        float nearestSqrMagnitude = float.MaxValue;
        for (int i = firstNearestIndex - 1; i <= firstNearestIndex + 1; i += 2) {
            int index = (i + finalRailNodes.Count) % finalRailNodes.Count;
            float dist = Vector3.SqrMagnitude(pos - finalRailNodes[index]);
            if (dist < nearestSqrMagnitude) {
                nearestIndex = index;
                nearestSqrMagnitude = dist;
            }
        }
        return nearestIndex;
    }
    
    /// <summary>
    /// The arena branch returns Vector3.zero when there are no points.
    /// </summary>
    public Vector3 GetNearestNode(Vector3 pos) {
        if (!GameEventSingleton<LevelManager>.instance.isArena) {
            int cacheGet = CacheGet(pos);
            int nearestIndex = GetNearestNodeIndexAfterCacheLookup(pos, cacheGet);
            return finalRailNodes[nearestIndex];
        }
        
        Vector3 nearestNode = Vector3.zero;
        float nearestSqrMagnitude = float.MaxValue;
        foreach (Vector3 node in finalRailNodes) {
            float dist = Vector3.SqrMagnitude(pos - node);
            if (dist < nearestSqrMagnitude) {
                nearestNode = node;
                nearestSqrMagnitude = dist;
            }
        }
        return nearestNode;
    }

    /// <summary>
    /// Points equal to firstNearest under Vector3 comparison are skipped, duplicates included.
    /// </summary>
    public Vector3 GetSecondNearestNode(Vector3 pos, Vector3 firstNearest) {
        Vector3 nearestNode = Vector3.zero;
        float nearestSqrMagnitude = float.MaxValue;
        foreach (Vector3 node in finalRailNodes) {
            float dist = Vector3.SqrMagnitude(pos - node);
            if (dist < nearestSqrMagnitude && node != firstNearest) {
                nearestNode = node;
                nearestSqrMagnitude = dist;
            }
        }
        return nearestNode;
    }

    /// <summary>
    /// Position at the wrapped fractional index, facing the point one index further along.
    /// </summary>
    public PositionRotation GetPositionRotationAtIndex(float index) {
        PositionRotation positionRotation = new PositionRotation();
        positionRotation.position = GetRailPoint(WrapListIndex(index));
        positionRotation.rotation = Quaternion.LookRotation(GetRailPoint(WrapListIndex(index + 1)) - positionRotation.position);
        return positionRotation;
    }

    void InterpolateNewNodes(List<RailNode> baseNodes, List<Vector3> interpolatedVectorList, bool looped = true) {
        List<Vector3> newPointsRaw = new List<Vector3>();
        // Non-looped paths make one segment fewer, but neighbour lookups below still wrap through
        // ClampListIndex.
        for (int i = 0, l = !looped ? baseNodes.Count - 1 : baseNodes.Count; i < l; i++) {
            Vector3 a = baseNodes[ClampListIndex(i, baseNodes.Count)].transform.position;
            Vector3 b = baseNodes[ClampListIndex(i + 1, baseNodes.Count)].transform.position;
            // Segments shorter than 1/splineDensityMultiplier get zero steps and contribute no
            // samples.
            int steps = Mathf.FloorToInt(Vector3.Distance(a, b) * splineDensityMultiplier);
            for (int j = 0; j < steps; j++) {
                // t runs from 0 up to but not including 1; the next segment's t = 0 sample
                // supplies the end point.
                float t = j / (float) steps;
                if (catmullrom) {
                    // Uniform Catmull-Rom passes through p1 at t = 0 and p2 at t = 1, using the
                    // neighbours on each side to shape the tangent.
                    Vector3 p0 = baseNodes[ClampListIndex(i - 1, baseNodes.Count)].transform.position;
                    Vector3 p1 = baseNodes[ClampListIndex(i, baseNodes.Count)].transform.position;
                    Vector3 p2 = baseNodes[ClampListIndex(i + 1, baseNodes.Count)].transform.position;
                    Vector3 p3 = baseNodes[ClampListIndex(i + 2, baseNodes.Count)].transform.position;
                    var intermediatePoint = InterpolateCatmullRomPosition(t, p0, p1, p2, p3);
                    newPointsRaw.Add(intermediatePoint);
                } else {
                    RailNode    node = baseNodes[ClampListIndex(i, baseNodes.Count)],
                                nextNode = baseNodes[ClampListIndex(i + 1, baseNodes.Count)];
                    Vector3 p0 = node.transform.position;
                    // The curve leaves a node toward its controlPointA and enters the next node
                    // from its controlPointB.
                    Vector3 p1 = node.controlPointA.transform.position;
                    Vector3 p2 = nextNode.controlPointB.transform.position;
                    Vector3 p3 = nextNode.transform.position;
                    var intermediatePoint = InterpolateBSplinePosition(t, p0, p1, p2, p3);
                    newPointsRaw.Add(intermediatePoint);
                }
            }
        }

        float currentDistance = 0;
        // Resamples by accumulated length: a raw point is kept when the running distance passes
        // spread, then spread is subtracted. With spread 1 and raw steps of 0.4, the total reaches
        // 1.2 at the third point, which is kept, leaving 0.2. At most one point is kept per raw
        // sample.
        for (int i = 0, l = newPointsRaw.Count; i < l; i++) {
            // The last raw point measures back to the first, even when not looped.
            currentDistance += Vector3.Distance(newPointsRaw[ClampListIndex(i, l)], newPointsRaw[ClampListIndex(i + 1, l)]);
            if (currentDistance > spread) {
                interpolatedVectorList.Add(newPointsRaw[ClampListIndex(i,l)]);
                currentDistance -= spread;
            }
        }
    }
    
    /// <summary>
    /// Maps -1 and below to the last index, Count to 0 and anything above Count to 1; with Count 4,
    /// -1 gives 3, 4 gives 0 and 5 gives 1, covering the i - 1 to i + 2 offsets the spline code
    /// uses.
    /// </summary>
    public int ClampListIndex(int i, int listCount) {
        if (i < 0) {
            i = listCount - 1;
        }
        if (i > listCount) {
            i = 1;
        }
        else if (i > listCount - 1) {
            i = 0;
        }

        return i;
    }

    /// <summary>
    /// C# % keeps the sign of the dividend, so adding totalNodes and taking % again lands in [0,
    /// totalNodes); with 100 points, -2.5 becomes 97.5.
    /// </summary>
    public float WrapListIndex(float i) {
        return (i % totalNodes + totalNodes) % totalNodes;
    }

    public int WrapListIndex(int i) {
        return (i % totalNodes + totalNodes) % totalNodes;
    }
    
    public int WrapListIndex(int i, int count) {
        return (i % count + count) % count;
    }

    public Vector3 InterpolateCatmullRomPosition(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
        Vector3 a = 2f * p1;
        Vector3 b = p2 - p0;
        Vector3 c = 2f * p0 - 5f * p1 + 4f * p2 - p3;
        Vector3 d = -p0 + 3f * p1 - 3f * p2 + p3;
        return 0.5f * (a + (b * t) + (c * t * t) + (d * t * t * t));
    }

    /// <summary>
    /// Cubic Bernstein weights: the curve starts at p0, ends at p3 and is pulled toward p1 and p2.
    /// </summary>
    public Vector3 InterpolateBSplinePosition(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
        float mt3 = (1 - t)*(1 - t)*(1 - t);
        float _3mt2t = 3*(1-t)*(1-t)*t;
        float _3mtt2 = 3*(1-t)*t*t;
        float t3 = t * t * t;
        return mt3 * p0 + _3mt2t * p1 + _3mtt2 * p2 + t3 * p3;
    }

    // returns the closest point to the focus point on the rail between two nodes
    public Vector3 GetClosestPointOnLine(Vector3 p1, Vector3 p2, Vector3 focusPoint) {
        // Projects onto the segment and clamps to its ends; when p1 equals p2 the normalized
        // direction is zero, dot is 0 and p1 is returned.
        Vector3 diff = focusPoint - p1;
        Vector3 line = (p2 - p1).normalized;
        float magnitude = Vector3.Distance(p1, p2);
        float dot = Vector3.Dot(line, diff);
        if (dot <= 0) {
            return p1;
        } else if (dot >= magnitude) {
            return p2;
        }
        Vector3 closestVect = line * dot;
        return p1 + closestVect;
    }
    
    // returns the t value between i1 and i2
    // for example (i1 = 2, i2 = 4, result = 3.2) means the closest point of the 2 nodes is the node at index 2 plus 20% forward
    public float GetClosestGlobalTOnLine(int i1, int i2, Vector3 focusPoint) {
        // Orders the pair along the path, treating (last, 0) as forward across the wrap; a result
        // from that pair lies between Count - 1 and Count, which GetRailPoint wraps back to point
        // 0.
        if ((i1 > i2 && !(i1 == finalRailNodes.Count - 1 && i2 == 0)) || (i1 == 0 && i2 == finalRailNodes.Count - 1)) {
            int i3 = i1;
            i1 = i2;
            i2 = i3;
        }
        Vector3 p1 = finalRailNodes[i1];
        Vector3 p2 = finalRailNodes[i2];
        Vector3 diff = focusPoint - p1;
        Vector3 line = (p2 - p1).normalized;
        float fMagnitude = Vector3.Distance(p1, p2);
        float fDot = Vector3.Dot(line, diff);
        if (fDot <= 0) {
            return i1;
        } else if (fDot >= fMagnitude) {
            return i2;
        }
        return (float)i1 + (fDot / fMagnitude);
    }

    /// <summary>
    /// Expects t to be non-negative; callers such as GetPositionRotationAtIndex wrap it first. t =
    /// 3.25 returns the point 25 percent of the way from point 3 to point 4.
    /// </summary>
    public Vector3 GetRailPoint(float t) {
        if (finalRailNodes == null || finalRailNodes.Count == 0) {
            Debug.LogError("Cannot get rail point because final rail nodes are null!");
            // Rebuilds the points for later calls but still returns zero for this one.
            MakePoints();
            return Vector3.zero;
        }
        int currentIndex = Mathf.FloorToInt(t) % totalNodes;
        int nextIndex = Mathf.CeilToInt(t) % totalNodes;
        Vector3 start = finalRailNodes[currentIndex];
        Vector3 end = finalRailNodes[nextIndex];
        float localT = t - Mathf.FloorToInt(t);
        return Vector3.Lerp(start, end, localT);
    }
}
