/*
 * Builds wall and track-edge meshes along the rail by walking its nodes in alternating wall and
 * gap segments, with lengths drawn at random from wallLikelihood. For a wall segment, a local
 * function turns a node index into four corner points. These are fed through the track generator's
 * AddSubdividedSurface for the top and both sides, and non-looped walls are closed with
 * half-cylinder caps. Gap segments get either a cliff band and lip, or an invisible teleport band
 * plus a lip. The verts, tris and uvs lists are shared and cleared at the start of each segment,
 * and finished meshes are instantiated as children of parent.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrackWallGenerator
{
    /// <summary>
    /// Fills four corners for one node index. In the functions below, p1 and p3 lie on the base,
    /// and p2 and p4 are the top corners on the p1 side and the p3 side.
    /// </summary>
    private delegate void WallPoints(int surfaceIndex, out Vector3 p1, out Vector3 p2, out Vector3 p3, out Vector3 p4);

    /// <summary>
    /// Appends a rounded end in parent-local space: a half-disc fan at the top and a half-ring
    /// skirt from base to top. With stp 16 it adds 1 + 17 + 34 = 52 vertices and 16 + 32 = 48
    /// triangles. The top radius is half the top width and the base radius half the base width, so
    /// a Pyramid cap narrows upward while a Square cap is a straight half-cylinder.
    /// </summary>
    private static void AddCylinderCap(Transform parent, WallPoints getWallPointAtTrackIndex, int index, bool flip, List<Vector3> verts, List<int> tris, List<Vector2> uvs)
    {
        int startIndex = verts.Count;
        Vector3 w1, w2, w3, w4;
        getWallPointAtTrackIndex(index, out w1, out w2, out w3, out w4);
        w1 = parent.InverseTransformPoint(w1);
        w2 = parent.InverseTransformPoint(w2);
        w3 = parent.InverseTransformPoint(w3);
        w4 = parent.InverseTransformPoint(w4);

        // Number of slices in the half circle; each loop runs stp + 1 times so both ends of the
        // arc get a vertex.
        int stp = 16;

        var w1w3Center = (w1 + w3) / 2;
        var w2w4 = (w2 + w4) / 2;
        verts.Add(w2w4);
        uvs.Add(new Vector2(1, 0));
        int startPoint = startIndex;
        startIndex++;
        // Angle of the w3-to-w1 direction in the (sin, cos) form used below, so dirAngle points to
        // the w1 side and dirAngle + PI to the w3 side. Adding PI for flip sweeps the opposite
        // half, so start and end caps bulge away from each other.
        var dirAngle = Mathf.Atan2(w3.z - w1.z, w1.x - w3.x) + (Mathf.PI / 2) + (flip ? Mathf.PI : 0);

        var radiusW1W3 = Vector3.Distance(w1, w3) / 2;
        var radiusW2W4 = Vector3.Distance(w2, w4) / 2;

        for (int i = stp; i >= 0; i--)
        {
            float angle = Mathf.PI * (float)i / (float)stp + dirAngle;
            var p = new Vector3(radiusW2W4 * Mathf.Sin(angle), 0, radiusW2W4 * Mathf.Cos(angle));
            
            verts.Add(w2w4 + p);
            uvs.Add(new Vector2(0.5f, 0));
            startIndex++;
            // The fan starts at the second rim vertex; each triangle joins the top centre with
            // this rim vertex and the one before it.
            if(i < stp)
            {
                tris.Add(startPoint);
                tris.Add(startIndex - 1);
                tris.Add(startIndex - 2);
            }
        }

        for (int i = stp; i >= 0; i--)
        {
            float angle = Mathf.PI * (float)i / (float)stp + dirAngle;
            var p = new Vector3(radiusW1W3 * Mathf.Sin(angle), 0, radiusW1W3 * Mathf.Cos(angle));
            var p2 = new Vector3(radiusW2W4 * Mathf.Sin(angle), 0, radiusW2W4 * Mathf.Cos(angle));

            verts.Add(w1w3Center + p);
            verts.Add(w2w4 + p2);

            uvs.Add(new Vector2(0, 0));
            uvs.Add(new Vector2(0.5f, 0));
            startIndex += 2;
            // After the first pair, startIndex - 4 and - 3 are the previous base and top vertices,
            // and - 2 and - 1 are the current ones; two triangles close the quad between them.
            if(i < stp)
            {
                tris.Add(startIndex - 3);
                tris.Add(startIndex - 1);
                tris.Add(startIndex - 4);
                tris.Add(startIndex - 4);
                tris.Add(startIndex - 1);
                tris.Add(startIndex - 2);
            }
        }
    }

    /// <summary>
    /// Appends one quad across a wall end from the four corners at index, in parent-local space.
    /// When flipped, the winding of both triangles is reversed so the quad faces the other way.
    /// </summary>
    private static void AddFlatCap(Transform parent, WallPoints getWallPointAtTrackIndex, int index, bool flip, List<Vector3> verts, List<int> tris, List<Vector2> uvs)
    {
        Vector3 w1;
        Vector3 w2;
        Vector3 w3;
        Vector3 w4;
        int startIndex = verts.Count;
        getWallPointAtTrackIndex(index, out w1, out w2, out w3, out w4);

        verts.Add(parent.InverseTransformPoint(w1));
        verts.Add(parent.InverseTransformPoint(w2));
        verts.Add(parent.InverseTransformPoint(w3));
        verts.Add(parent.InverseTransformPoint(w4));
        uvs.Add(new Vector2(0, 0));
        uvs.Add(new Vector2(0.5f, 0));
        uvs.Add(new Vector2(0, 1));
        uvs.Add(new Vector2(0.5f, 1));
        if (!flip)
        {
            tris.Add(startIndex + 2);
            tris.Add(startIndex + 3);
            tris.Add(startIndex + 0);
            tris.Add(startIndex + 0);
            tris.Add(startIndex + 3);
            tris.Add(startIndex + 1);
        }
        else
        {
            tris.Add(startIndex + 0);
            tris.Add(startIndex + 1);
            tris.Add(startIndex + 2);
            tris.Add(startIndex + 2);
            tris.Add(startIndex + 1);
            tris.Add(startIndex + 3);
        }
    }

    /// <summary>
    /// Walks the track from node 0, choosing each segment's end nextI, building its mesh into the
    /// shared lists, then moving i on. isWall toggles after every segment, so walls and gaps
    /// alternate, except where a too-short wall is retried as a gap.
    /// </summary>
    public static void GenerateWallMeshesAsChildren(Transform parent, List<Vector3> nodes, List<Vector3> offsets, float wallWidth, float wallHeight, WorldModifierTrackWallsShape.WallShape wallShape, WorldModifierTrackWallsGapEffect.Type gapType, float wallPositionPercentFromMiddle, float wallLikelihood, bool trackIsLooped, bool noEdges = false)
    {
        var rail = UnitySingleton<TrackGenerator>.instance.rail;
        var numNodes = rail.totalNodes;
        var step = UnitySingleton<TrackGenerator>.instance.step;
        // Exclusive upper bound for the random chunk size: each extension adds 4 to 29 steps of
        // nodes on tracks and 4 to 9 in arenas.
        int minStep = !GameEventSingleton<LevelManager>.instance.isArena ? 30 : 10;

        var trackWallPrefab = UnitySingleton<TrackGenerator>.instance.wallPrefab;
        // A negative position puts walls on the other side of the middle; flip then mirrors Wedge
        // tops and teleport edge corners.
        var flip = wallPositionPercentFromMiddle < 0;

        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();
        List<Vector2> uvs = new List<Vector2>();

        bool wasLooped = false;

        // Start node of the first wall, or -1 until one exists; later walls near the end of the
        // track are kept at least 4 steps short of it.
        int startTeleportWallIndex = -1;
        bool isWall = UnityEngine.Random.value <= wallLikelihood;
        // The header never advances i; the body moves it past each segment or breaks, and a
        // continue retries the same i as a gap.
        for (int i = 0; i <= numNodes; i += 0)
        {
            verts.Clear();
            tris.Clear();
            uvs.Clear();

            int startSegmentIndex = i;
            int segmentLength = 0;

            // With a likelihood above 0.99, a single segment spans the whole track.
            int nextI = wallLikelihood <= 0.99f ? i : numNodes;
            if(wallLikelihood <= 0.99f)
            {
                // Grows the segment by random chunks. Since ^ binds tighter than &&, a wall keeps
                // growing while Random.value <= wallLikelihood, and a gap while it is above; at
                // likelihood 0.7 each extra chunk has a 70% chance for walls and 30% for gaps.
                do
                {
                    nextI += UnityEngine.Random.Range(4, minStep) * step;
                } while (UnityEngine.Random.value <= wallLikelihood ^ !isWall && nextI <= numNodes);
            }

            // A first segment reaching the end covers the whole track; on a looped track it is
            // marked wasLooped, passed as such to AddSubdividedSurface, and gets no end caps.
            if (i == 0 && nextI >= numNodes)
            {
                nextI = numNodes;
                wasLooped = trackIsLooped;
            }

            // On overrunning the last node, walls are trimmed while gaps simply end at numNodes.
            if (nextI > numNodes && !wasLooped)
            {

                if (isWall)
                {
                    // Trims the wall back in whole steps until it ends on the track.
                    while (nextI > numNodes)
                    {
                        nextI -= step;
                    }
                    // Then trims until it ends at least 4 steps before the first wall's start,
                    // taken modulo numNodes; with numNodes 200, step 2 and the first wall at 0,
                    // the bound is 192.
                    while (nextI > (startTeleportWallIndex - (4 * step) + numNodes) % numNodes)
                    {
                        nextI -= step;
                    }
                    // A wall shorter than 4 nodes is dropped: isWall toggles and the same i is
                    // retried as a gap, which ends at numNodes.
                    if (nextI - startSegmentIndex < 4)
                    {
                        isWall = !isWall;
                        continue;
                    }
                }
                else
                {
                    nextI = numNodes;
                }
            }

            segmentLength = nextI - startSegmentIndex;
            // Only the first wall's start is recorded.
            if (startTeleportWallIndex < 0)
            {
                if (isWall)
                {
                    startTeleportWallIndex = i;
                }
            }

            if (isWall)
            {
                // nodeIndex counts from startSegmentIndex and is wrapped onto the rail. The
                // node-to-offset vectors of this node and the previous one are averaged into a
                // cross-track direction, and the wall is laid across it at
                // wallPositionPercentFromMiddle.
                void getWallPointAtTrackIndex(int nodeIndex, out Vector3 p1, out Vector3 p2, out Vector3 p3, out Vector3 p4)
                {
                    int current = UnitySingleton<TrackGenerator>.instance.rail.WrapListIndex(nodeIndex + startSegmentIndex);
                    int previous = UnitySingleton<TrackGenerator>.instance.rail.WrapListIndex(nodeIndex + startSegmentIndex - 1);
                    Vector3 forwardCast = offsets[current] - nodes[current];
                    Vector3 previousBackCast = offsets[previous] - nodes[previous];
                    Vector2 a = new Vector2(forwardCast.x, forwardCast.z);
                    Vector2 b = new Vector2(previousBackCast.x, previousBackCast.z);

                    // The averaged direction gets the current cast's length times a factor from
                    // sqrt 2, when the two casts are perpendicular, down to 1 when parallel; at a
                    // 90 degree turn the factor is about 1.414.
                    Vector3 directionDiff = (forwardCast + previousBackCast).normalized * forwardCast.magnitude * Mathf.Lerp(Mathf.Sqrt(2), 1, Mathf.Abs(Vector2.Dot(a.normalized, b.normalized)));
                    if (GameEventSingleton<LevelManager>.instance.isArena)
                    {
                        directionDiff = -directionDiff;
                    }
                    Vector3 normalizedDirection = new Vector3(directionDiff.x, 0, directionDiff.z).normalized;
                    // Wall thickness along the flattened direction uses the generator's wallWidth,
                    // not the wallWidth argument.
                    Vector3 offset = normalizedDirection * UnitySingleton<TrackGenerator>.instance.wallWidth;
                    Vector3 normalizedDirectionNeg = -directionDiff;
                    // Places the wall's near side at the chosen fraction along -directionDiff,
                    // shifted back by half the thickness so the wall is centred there.
                    Vector3 segmentOffset = wallPositionPercentFromMiddle * normalizedDirectionNeg - offset / 2;
                    if (segmentOffset.sqrMagnitude > directionDiff.sqrMagnitude)
                    {
                        segmentOffset = segmentOffset.normalized * directionDiff.magnitude;
                    }

                    Vector3 segmentOffsetEnd = segmentOffset + offset;

                    // If the far side overshoots directionDiff's length, it is clamped and the
                    // near side moved back so the full thickness is kept.
                    if (segmentOffsetEnd.sqrMagnitude > directionDiff.sqrMagnitude)
                    {
                        segmentOffsetEnd = segmentOffsetEnd.normalized * directionDiff.magnitude;

                        segmentOffset = segmentOffsetEnd - offset;
                    }

                    // Arena walls swap sides, matching the negated direction above.
                    if (GameEventSingleton<LevelManager>.instance.isArena)
                    {
                        Vector3 temp = segmentOffset;
                        segmentOffset = segmentOffsetEnd;
                        segmentOffsetEnd = temp;
                    }

                    p1 = nodes[current] + segmentOffsetEnd;
                    p3 = nodes[current] + segmentOffset;
                    // Only the top corners differ. Square tops sit straight over the base, and
                    // Pyramid tops span the middle 20% of the width, from 40% to 60%. Wedge tops
                    // span the 20% beside the start side, or beside the end side when flipped.
                    switch (wallShape)
                    {
                        case WorldModifierTrackWallsShape.WallShape.Wedge:
                            if (!flip)
                            {
                                p2 = nodes[current] + Vector3.Lerp(segmentOffset, segmentOffsetEnd, 0.2f) + new Vector3(0, wallHeight, 0);
                                p4 = nodes[current] + segmentOffset + new Vector3(0, wallHeight, 0);
                            }
                            else
                            {
                                p2 = nodes[current] + segmentOffsetEnd + new Vector3(0, wallHeight, 0);
                                p4 = nodes[current] + Vector3.Lerp(segmentOffsetEnd, segmentOffset, 0.2f) + new Vector3(0, wallHeight, 0);
                            }
                            break;
                        case WorldModifierTrackWallsShape.WallShape.Pyramid:
                            p2 = nodes[current] + Vector3.Lerp(segmentOffsetEnd, segmentOffset, 0.4f) + new Vector3(0, wallHeight, 0);
                            p4 = nodes[current] + Vector3.Lerp(segmentOffset, segmentOffsetEnd, 0.4f) + new Vector3(0, wallHeight, 0);
                            break;
                        case WorldModifierTrackWallsShape.WallShape.Square:
                        default:
                            p2 = nodes[current] + segmentOffsetEnd + new Vector3(0, wallHeight, 0);
                            p4 = nodes[current] + segmentOffset + new Vector3(0, wallHeight, 0);
                            break;
                    }
                }

                // Top face from the p4 corner to the p2 corner; U rises from 0.5 at both edges to
                // 1 at j = 0.5, and V takes totalDistance.
                UnitySingleton<TrackGenerator>.instance.AddSubdividedSurface(verts, uvs, tris, null, (segmentLength) - 0, 3, (int ii, float j) =>
                {
                    getWallPointAtTrackIndex(ii, out var w1, out var w2, out var w3, out var w4);

                    return Vector3.Lerp(w4, w2, j);
                }, (int ii, float j, float totalDistance) =>
                {
                    return new Vector2(1 - Mathf.Abs(Mathf.Lerp(0.5f, -0.5f, j)), totalDistance);
                }, null, null, null, null, null, null, wasLooped, false);

                // Side faces follow, p3 up to p4 and then p2 down to p1, each with U running from
                // 0 to 0.5.
                UnitySingleton<TrackGenerator>.instance.AddSubdividedSurface(verts, uvs, tris, null, segmentLength, 1, (int ii, float j) =>
                {
                    getWallPointAtTrackIndex(ii, out var w1, out var w2, out var w3, out var w4);

                    return Vector3.Lerp(w3, w4, j);
                }, (int ii, float j, float totalDistance) =>
                {
                    return new Vector2(Mathf.Lerp(0, 0.5f, j), totalDistance);
                }, null, null, null, null, null, null, wasLooped, false);

                UnitySingleton<TrackGenerator>.instance.AddSubdividedSurface(verts, uvs, tris, null, segmentLength, 1, (int ii, float j) =>
                {
                    getWallPointAtTrackIndex(ii, out var w1, out var w2, out var w3, out var w4);

                    return Vector3.Lerp(w2, w1, j);
                }, (int ii, float j, float totalDistance) =>
                {
                    return new Vector2(Mathf.Lerp(0, 0.5f, j), totalDistance);
                }, null, null, null, null, null, null, wasLooped, false);
            

                // Caps sit at node 0 and at the last step-aligned node; with segmentLength 40 and
                // step 2 the end cap is at (20 - 1) * 2 = 38, flipped to face the other way.
                if (!wasLooped)
                {
                    //Add End pieces
                    AddCylinderCap(parent, getWallPointAtTrackIndex, 0, false, verts, tris, uvs);
                    AddCylinderCap(parent, getWallPointAtTrackIndex, ((segmentLength / step) - 1) * step, true, verts, tris, uvs);
                }
            }
            else if (gapType == WorldModifierTrackWallsGapEffect.Type.Cliff)
            {
                // center is the node moved back by wallPositionPercentFromMiddle of its
                // node-to-offset vector; p3 is center moved percent * wallWidth / 2 along the
                // flattened offset direction, and p2 and p4 sit wallHeight above p1 and p3.
                void GetTrackEdgePointAtTrackIndex(int ii, out Vector3 p1, out Vector3 p2, out Vector3 p3, out Vector3 p4)
                {
                    int _ii = rail.WrapListIndex(ii + startSegmentIndex);

                    var forwardCast = offsets[_ii] - nodes[_ii];
                    var dirNorm = new Vector3(forwardCast.x, 0, forwardCast.z).normalized;

                    var correctedF = -wallPositionPercentFromMiddle * dirNorm * wallWidth / 2;
                    var center = nodes[_ii] - forwardCast * wallPositionPercentFromMiddle;

                    p1 = center;
                    p2 = center + new Vector3(0, wallHeight, 0);
                    p3 = center - correctedF;
                    p4 = center - correctedF + new Vector3(0, wallHeight, 0);
                }

                Vector3 GetGapOnlyEdge(int ii, float j)
                {
                    GetTrackEdgePointAtTrackIndex(ii, out var p1, out var p2, out var p3, out var p4);

                    // A near-flat band from p3 to p1, raised 2% of wallHeight.
                    return Vector3.Lerp(Vector3.Lerp(p3, p4, 0.02f), Vector3.Lerp(p1, p2, 0.02f), j);
                }
                UnitySingleton<TrackGenerator>.instance.AddSubdividedSurface(verts, uvs, tris, null, segmentLength, 3, GetGapOnlyEdge, (int ii, float j, float totalDistance) =>
                {
                    return new Vector2(Mathf.Lerp(0.5f, 1f, j), totalDistance);
                }, null, null, null, null, null, null, false, true);


                Vector3 GetGapOnlyLip(int ii, float j)
                {
                    GetTrackEdgePointAtTrackIndex(ii, out var p1, out var p2, out var p3, out var p4);

                    // A vertical lip from p1 up to three times wallHeight, since p2 + (p2 - p1) *
                    // 2 equals p1 plus three heights.
                    return Vector3.Lerp(p1, p2 + (p2 - p1) * 2, j);
                }
                UnitySingleton<TrackGenerator>.instance.AddSubdividedSurface(verts, uvs, tris, null, segmentLength, 1, GetGapOnlyLip, (int ii, float j, float totalDistance) =>
                {
                    return new Vector2(Mathf.Lerp(0.25f, 0f, j), totalDistance);
                }, null, null, null, null, null, null, false, true);
            }
            else
            {
                // Teleport corners move the opposite way to the cliff edge and four times as far
                // (percent * wallWidth * 2); flip swaps which base point is p1.
                void GetTeleportEdgePointAtTrackIndex(int ii, out Vector3 p1, out Vector3 p2, out Vector3 p3, out Vector3 p4)
                {
                    int _ii = rail.WrapListIndex(ii + startSegmentIndex);

                    var forwardCast = offsets[_ii] - nodes[_ii];
                    var direction = forwardCast;
                    var localCast = new Vector3(direction.x, 0, direction.z);

                    var dirNorm = localCast.normalized;

                    var correctedF = wallPositionPercentFromMiddle * dirNorm * wallWidth * 2;

                    if (flip)
                    {
                        var center = nodes[_ii] - forwardCast * wallPositionPercentFromMiddle;

                        p1 = center - correctedF;
                        p2 = center - correctedF + new Vector3(0, wallHeight, 0);
                        p3 = center;
                        p4 = center + new Vector3(0, wallHeight, 0);
                    }
                    else
                    {
                        var center = nodes[_ii] - forwardCast * wallPositionPercentFromMiddle;

                        p1 = center;
                        p2 = center + new Vector3(0, wallHeight, 0);
                        p3 = center - correctedF;
                        p4 = center - correctedF + new Vector3(0, wallHeight, 0);
                    }
                }
                UnitySingleton<TrackGenerator>.instance.AddSubdividedSurface(verts, uvs, tris, null, segmentLength, 3, (int ii, float j) =>
                {
                    GetTeleportEdgePointAtTrackIndex(ii, out var w1, out var w2, out var w3, out var w4);

                    return Vector3.Lerp(Vector3.Lerp(w3, w4, 0.02f), Vector3.Lerp(w1, w2, 0.02f), j);
                }, (int ii, float j, float totalDistance) =>
                {
                    return new Vector2(Mathf.Lerp(0.5f, 1f, j), totalDistance);
                }, null, null, null, null, null, null, false, true);

                // The band becomes its own child mesh with its renderer off, built even when
                // noEdges skips the visible edge; the lists are then cleared for the lip.
                var prefabV1 = MeshHelpers.InstantiatePrefabMesh(trackWallPrefab, parent, verts, tris, uvs, null, true);

                prefabV1.name = "Teleport Edge " + startSegmentIndex;
                prefabV1.GetComponent<MeshRenderer>().enabled = false;


                verts.Clear();
                tris.Clear();
                uvs.Clear();

                UnitySingleton<TrackGenerator>.instance.AddSubdividedSurface(verts, uvs, tris, null, segmentLength, 1, (int ii, float j) =>
                {
                    GetTeleportEdgePointAtTrackIndex(ii, out var p1, out var p2, out var p3, out var p4);

                    // The lip rises from p3 to three times wallHeight.
                    return Vector3.Lerp(p3, p4 + (p4 - p3) * 2, j);
                }, (int ii, float j, float totalDistance) =>
                {
                    return new Vector2(Mathf.Lerp(0.25f, 0f, j), totalDistance);
                }, null, null, null, null, null, null, false, true);

            }

            // Walls are always instantiated; gap meshes only when edges are wanted.
            if (isWall || !noEdges)
            {
                bool flipMesh = isWall;

                GameObject prefab = MeshHelpers.InstantiatePrefabMesh(trackWallPrefab, parent, verts, tris, uvs, null, flipMesh);

                prefab.name = (isWall ? "Wall" : "Edge ") + i;
                var mr = prefab.GetComponent<MeshRenderer>();
                if(isWall)
                {
                    // Wall layer blocks the car only in Cliff gap mode. Otherwise walls go on the
                    // ground plane layer.
                    if (UnitySingleton<TrackGenerator>.instance.trackWallsGapEffectRow.selected.type == WorldModifierTrackWallsGapEffect.Type.Cliff)
                    {
                        prefab.layer = (int)Constants.PhysicsLayers.Wall;
                    }
                    else
                    {
                        prefab.layer = (int)Constants.PhysicsLayers.GroundPlane;
                    }

                    // Walls take their collider's physic material from the selected wall effect;
                    // edge meshes instead get the track edge render material.
                    prefab.GetComponent<MeshCollider>().material = UnitySingleton<TrackGenerator>.instance.trackWallsEffectRow.selected.material;
                }
                else
                {
                    mr.sharedMaterial = UnitySingleton<TrackGenerator>.instance.trackEdgeMaterial;
                }
            }
            // Toggles for the next segment; the retry path above toggles before its continue
            // instead.
            isWall = !isWall;
            // If less than one step remains after this segment, the walk ends here.
            if (nextI + step >= numNodes)
            {
                i += segmentLength;
                break;
            }
            else
            {
                // Otherwise the next segment starts one step before nextI, so neighbours share
                // their last step; with segmentLength 40 and step 2, i moves on by 38.
                i += (segmentLength / step - 1) * step;
            }

        }
    }
}
