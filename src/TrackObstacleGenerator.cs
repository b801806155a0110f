/*
 * Builds faded strip meshes over random stretches of the track, and spawns obstacle prefabs at
 * random level locations. For each strip, TrackGenerator's AddSubdividedSurface samples position,
 * UV and colour callbacks to fill the mesh lists. MeshHelpers then turns those lists into a prefab
 * instance under the given parent. The lefts and rights lists are read as the two track edges,
 * indexed by the same wrapped node index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrackObstacleGenerator {

    public static void PlaceAreaOfEffectItem(Transform parent,
                                             List<Vector3> lefts, List<Vector3> rights,
                                             int numberOfItem, GameObject itemPrefab) {
        if (itemPrefab==null)
            return;

        Rail rail = TrackGenerator.instance.rail;
        int trackLength = rail.totalNodes;
        float itemWidthPercent = 0.2f;
        int minItemTrackLength = 30;
        int maxItemTrackLength = 100;
        for (int i=0; i<numberOfItem; i++) {
            // The int overload of Random.Range excludes its maximum, so the start node is 0 to
            // trackLength-1 and the pad spans 30 to 99 nodes, while the float offset may be
            // anywhere from 0.2 to 0.8.
            int trackIndex = UnityEngine.Random.Range(0, trackLength);
            float trackOffset = UnityEngine.Random.Range(0.2f, 0.8f);
            int effectPadLength = UnityEngine.Random.Range(minItemTrackLength, maxItemTrackLength);

            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> triangles = new List<int>();
            List<Color> colors = new List<Color>();

            TrackGenerator.SurfaceSubdivisionUV uvGenFunc = (int nodeIndexOffset, float j, float totalDistance) => {
                return new Vector2(j, totalDistance);
            };

            // j shifts the lateral fraction by up to a tenth either side of trackOffset: with
            // trackOffset 0.5, j of 0 and 1 give 0.4 and 0.6 of the way from the right edge to the
            // left, and the point is lifted 0.2 above the surface.
            TrackGenerator.SurfaceSubdivisionPoint ptFunc = (int nodeIndexOffset, float j) => {
                int trackIndexClamped = rail.WrapListIndex(trackIndex + nodeIndexOffset);
                float offset = trackOffset + (j-0.5f)*itemWidthPercent;
                Vector3 pointBetween = Vector3.Lerp(rights[trackIndexClamped], lefts[trackIndexClamped], offset);
                return pointBetween + new Vector3(0f, 0.2f, 0f);
            };

            TrackGenerator.SurfaceSubdivisionColor colorfunc = (int nodeIndexOffset, float j, float totalDistance) => {
                // Alpha fades in over the first ten nodes and out over the last ten: with a
                // 50-node pad, offset 5 gives 0.5 and offset 45 gives min(1, 0.4) = 0.4.
                float a = Mathf.Min(Mathf.Clamp01((float)nodeIndexOffset/10.0f),Mathf.Clamp01((float)(effectPadLength-1-nodeIndexOffset)/10.0f));
                return new Color(1.0f, 1.0f, 1.0f, a);
            };

            UnitySingleton<TrackGenerator>.instance.AddSubdividedSurface(vertices, uvs, triangles, null, colors, effectPadLength, 4, ptFunc, uvGenFunc, null, null, null, null, null, null, colorfunc, false, false);

            GameObject go = MeshHelpers.InstantiatePrefabMesh(itemPrefab, parent, vertices, triangles, uvs, colors, true);
            // Drops the clone's "(Clone)" (7 characters) and adds the loop index.
            go.name = go.name.Substring(0, go.name.Length-7)+i;
        }
        return;
    }

    public static void PlaceObstacle(int numberOfObstacles, GameObject obstaclePrefab) {
        for(int i = 0; i<numberOfObstacles; i++) {
            PositionRotation positionRot = LevelManager.instance.FindRandomLocation(0f);
            GameObject go = GameObject.Instantiate(obstaclePrefab, positionRot.position, positionRot.rotation);
        }
        return;
    }
}
