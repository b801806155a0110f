/*
 * Repairs and smooths a closed track loop stored as node lists whose indices wrap around.
 * RemoveReversedSections finds runs where the nodes step against the matching middles and passes
 * each run to RepairReversedEdge. That method looks first for a crossing between the track just
 * before and just after the run (CheckForIntersection over Intersection), else for a close pair
 * facing along the track (FindClosestPairOfPoints), and lays the nodes between them on a straight
 * line. The Smooth overloads change heights only.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrackSanitizer {

    private const bool DEBUG_INTERSECTION_POINTS  = false;

    /// <summary>
    /// Each value gets a trailing space, so {1, 2} gives "1 2 " and an empty array gives an empty
    /// string.
    /// </summary>
    public static string PrintArray(int[] vs) {
        string s = string.Empty;
        for (int i=0; i<vs.Length; i++) {
            s += vs[i]+" ";
        }
        return s;
    }

    public static bool Intersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4) {
        Vector2 s1, s2;
        s1 = p2 - p1;
        s2 = p3 - p4;

        Vector2 ae = p1 - p3;

        // With p1 + t(p2-p1) = p3 + u(p4-p3), t is d1/d2 and u is d3/d4; the branches check that
        // both lie in [0,1] by comparing signs instead of dividing, so touching endpoints count as
        // a hit, while a zero denominator from parallel or collinear segments counts as no
        // crossing even when they overlap.
        float d1 = s2.y * ae.x - s2.x * ae.y;
        float d2 = s1.y * s2.x - s1.x * s2.y;
        float d3 = s1.x * ae.y - s1.y * ae.x;
        float d4 = s1.y * s2.x - s1.x * s2.y;


        bool collision = true;
        if (d2==0 || d4==0) {
            collision = false;
        } else {
            if (d2>0) {
                if (d1<0 || d1>d2) {
                    collision = false;
                }
            } else if (d1>0 || d1<d2) {
                collision = false;
            }

            if (d4>0) {
                if (d3<0 || d3>d4) {
                    collision = false;
                }
            } else if (d3>0 || d3<d4) {
                collision = false;
            }
        }

        return collision;
    }

    /// <summary>
    /// Compares, in the XZ plane, segments stepping forward from endIndex with segments stepping
    /// back from startIndex, each at most a quarter of the node count away; the inner loop walks
    /// the diagonal tr + zr = t, so pairs are tried by growing combined offset and the nearest
    /// crossing is found first (40 nodes give rows 10).
    /// </summary>
    public static bool CheckForIntersection(List<Vector3> nodes, int startIndex, int endIndex, out int beforeIndex, out int afterIndex, out Vector3 beforePoint, out Vector3 afterPoint) {
        int rows = nodes.Count/4;
        Vector3 b1 = Vector3.zero;
        Vector3 b2 = Vector3.zero;
        Vector3 a1 = Vector3.zero;
        Vector3 a2 = Vector3.zero;

        for (int t=0; t<rows; t++) {
            for (int z=0; z<=t; z++) {
                int tr = t-z;           // t row
                int zr = z;             // z row
                // Adding nodes.Count before the modulo makes an index stepped back from 0 wrap to
                // the last node instead of going negative.
                int bl = (endIndex+tr-1+nodes.Count)%nodes.Count;
                int br = (endIndex+tr)%nodes.Count;
                Vector2 n1 = new Vector2(nodes[bl].x, nodes[bl].z);
                Vector2 n2 = new Vector2(nodes[br].x, nodes[br].z);

                int tl = (startIndex-zr-1+nodes.Count)%nodes.Count;
                int tl2 = (startIndex-zr+nodes.Count)%nodes.Count;
                Vector2 m1 = new Vector2(nodes[tl].x, nodes[tl].z);
                Vector2 m2 = new Vector2(nodes[tl2].x, nodes[tl2].z);

                // On a hit, the before values take the far end of the backward segment and the
                // after values the far end of the forward one, so the span between them covers the
                // crossing.
                if (Intersection(n1,n2,m1,m2)) {
                    afterIndex = br;
                    beforeIndex = tl;
                    b1 = nodes[bl];
                    b2 = nodes[br];
                    a1 = nodes[tl];
                    a2 = nodes[tl2];
                    beforePoint = a1;
                    afterPoint = b2;
                    return true;
                }
            }
        }

        beforeIndex = afterIndex = -1;
        beforePoint = afterPoint = Vector3.zero;

        return false;
    }

    /// <summary>
    /// Among nodes up to a quarter loop forward from endIndex and back from startIndex, keeps the
    /// pair with the smallest squared XZ distance whose link from back node to forward node lies
    /// within 45 degrees (dot above about 0.707) of the middles' direction arriving at the back
    /// node and leaving the forward node; returns false with -1 indices if none passes.
    /// </summary>
    public static bool FindClosestPairOfPoints(List<Vector3> nodes, List<Vector3> middles, int startIndex, int endIndex, out int beforeIndex, out int afterIndex, out Vector3 beforePoint, out Vector3 afterPoint) {
        int rows = nodes.Count/4;
        float maxAngle = 45.0f;
        float minDotValueFromCenterDir = Mathf.Cos(Mathf.Deg2Rad*maxAngle);

        bool foundPair = false;
        beforeIndex = afterIndex = -1;
        afterPoint = beforePoint = Vector3.zero;
        {
            float minDistance = float.MaxValue;
            for (int ti=endIndex; ti<endIndex+rows; ti++) {
                int t = ti%nodes.Count;
                Vector3 b2 = nodes[t];
                Vector2 n2 = new Vector2(b2.x, nodes[t].z);
                for (int zi=startIndex; zi>startIndex-rows; zi--) {
                    int z = (zi+nodes.Count)%nodes.Count;
                    Vector2 m1 = new Vector2(nodes[z].x, nodes[z].z);
                    float thisdistance = (m1-n2).sqrMagnitude;
                    if (thisdistance<minDistance) {
                        int tnext = (ti+1)%nodes.Count;
                        int zprev = (zi-1+nodes.Count)%nodes.Count;
                        Vector3 tBeforeDiff = middles[z]-middles[zprev];
                        float dot1 = Vector3.Dot(tBeforeDiff.normalized, (nodes[t]-nodes[z]).normalized);
                        if (dot1>minDotValueFromCenterDir) {
                            Vector3 zBetweenDiff = middles[tnext] - middles[t];
                            float dot2 = Vector3.Dot(zBetweenDiff.normalized, (nodes[t]-nodes[z]).normalized);
                            if (dot2>minDotValueFromCenterDir) {
                                minDistance = thisdistance;
                                beforeIndex = z;
                                afterIndex = t;

                                beforePoint = nodes[z];
                                afterPoint = nodes[t];

                                foundPair = true;
                            }
                        }
                    }
                }
            }
            return foundPair;
        }
    }

    public static void RepairReversedEdge(List<Vector3> nodes, List<Vector3> middles, int startIndex, int endIndex) {
        int intersectionBefore;
        int intersectionAfter;
        Vector3 beforePoint;
        Vector3 afterPoint;
        if (CheckForIntersection(nodes, startIndex, endIndex, out intersectionBefore, out intersectionAfter, out beforePoint, out afterPoint)) {
            UnityEngine.Debug.Log("INTERSECTION POINTS: "+intersectionBefore+" "+intersectionAfter);
        } else if (FindClosestPairOfPoints(nodes, middles, startIndex, endIndex, out intersectionBefore, out intersectionAfter, out beforePoint, out afterPoint)) {
            UnityEngine.Debug.Log("CLOSEST POINTS: "+intersectionBefore+" "+intersectionAfter);
        } else {
            return;
        }

        // A span that wraps past the list end is unrolled: before 38 and after 3 in a 40-node list
        // become 38 to 43, touching nodes 38, 39, 0, 1, 2, 3.
        if (intersectionAfter<intersectionBefore)
            intersectionAfter += nodes.Count;
        for (int i=intersectionBefore; i<=intersectionAfter; i++) {
            int ix = i%nodes.Count;
            // Each node goes onto the straight line by its share of the span, so index 40 above
            // lands 2/5 of the way; middles stay unchanged.
            nodes[ix] = Vector3.Lerp(beforePoint, afterPoint, Mathf.InverseLerp((float)intersectionBefore, (float)intersectionAfter, i));
        }
    }

    /// <summary>
    /// Gives each left node and its matching right node their mean height, so the track is level
    /// across.
    /// </summary>
    public static void Smooth(List<Vector3> lefts, List<Vector3> rights) {
        for (int i=0; i<lefts.Count; i++) {
            float avgY = (lefts[i].y+rights[i].y)/2.0f;
            lefts[i] = new Vector3(lefts[i].x, avgY, lefts[i].z);
            rights[i] = new Vector3(rights[i].x, avgY, rights[i].z);
        }
    }

    public static void Smooth(List<Vector3> lefts) {
        int loops = 1000;
        float minpercent = 0.5f;
        int times = 1;
        int halfRunningAverage = 2;

        Vector3[] temp = new Vector3[lefts.Count];
        for (int l=0; l<loops; l++) {
            int steepSegmentCount = 0;
            for (int i=0; i<lefts.Count; i++) {
                Vector3 a = lefts[i];
                Vector3 b = lefts[(i+1)%lefts.Count];
                Vector3 diff = (b-a);
                Vector2 diff2D = new Vector2(diff.x, diff.z);
                // Slope is rise over horizontal run to the next node, wrapping at the end: a rise
                // of 2 over a run of 2 gives 1, at least minpercent 0.5, so node i moves to the
                // halfway height.
                float percent = diff.y/diff2D.magnitude;
                if (Mathf.Abs(percent) < minpercent) {
                    temp[i] = lefts[i];
                } else {
                    Vector3 t = lefts[i];
                    t.y = a.y+diff.y/2.0f;
                    temp[i] = t;
                    // At zero the loop stops early.
                    steepSegmentCount++;
                }
            }

            if (steepSegmentCount==0)
                break;

            // Heights are copied back only after a whole pass, so each pass judges every node
            // against the previous pass; at most 1000 passes run.
            for (int i=0; i<lefts.Count; i++) {
                lefts[i] = temp[i];
            }
        }

        // Then a five-node wrapping running mean of heights is applied once, again through temp so
        // averaged values do not feed later ones.
        for (int t=0; t<times; t++) {
            for (int i=0; i<lefts.Count; i++) {
                float sum = 0.0f;
                float count = 0.0f;
                for (int l=-halfRunningAverage; l<=halfRunningAverage; l++) {
                    int wrappedIndex = (i+l+lefts.Count)%lefts.Count;
                    Vector3 a = lefts[wrappedIndex];
                    sum += a.y;
                    count += 1.0f;
                }
                sum = sum/count;
                Vector3 t2 = lefts[i];
                t2.y = sum;
                temp[i] = t2;
            }
            for (int i=0; i<lefts.Count; i++) {
                lefts[i] = temp[i];
            }
        }
    }

    /// <summary>
    /// A step is reversed when the nodes move against the middles (negative dot product); a run
    /// opens at the first reversed destination and closes at the next forward step, whose
    /// destination is the end index for RepairReversedEdge. The modulo needs a non-empty nodes
    /// list.
    /// </summary>
    public static void RemoveReversedSections(List<Vector3> nodes, List<Vector3> middles) {
        bool beginning = true;
        int cullIndex = -1;
        int loops = 1;
        // Going one step past a full lap, and on while a run is open, lets a run wrapping across
        // index 0 close on the second lap; 10000 steps is the cap.
        while (loops<=nodes.Count+1 || cullIndex >= 0) {
            int sourceIx = (loops-1)%nodes.Count;
            int destIx = (loops)%nodes.Count;
            Color color = Color.blue;
            if (Vector3.Dot(middles[destIx]-middles[sourceIx], nodes[destIx]-nodes[sourceIx])<0.0f) {
                // Reversed steps before the first forward one are skipped; the second lap reaches
                // those indices again with beginning false.
                if (beginning) {
                    loops++;
                    continue;
                }
                if (cullIndex<0) {
                    cullIndex = destIx;
                }
            } else if (cullIndex>=0) {
                int dix = destIx;
                UnityEngine.Debug.Log("Should cull "+cullIndex+" to "+dix);
                RepairReversedEdge(nodes, middles, cullIndex, dix);
                cullIndex = -1;
            }
            beginning = false;
            loops++;
            if (loops > 10000)
                break;
        }
    }
}
