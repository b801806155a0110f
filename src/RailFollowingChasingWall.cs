/*
 * Keeps a wall moving along the rail behind the furthest player, with fast smoothing, and scrolls
 * a material in step with its progress. DetermineBaseFocusPoint feeds that player's rail position
 * to the base tracker, and UpdatePosition always forces the base update before moving the texture.
 */
using UnityEngine;

public class RailFollowingChasingWall : RailFollowingObjectTracker {

    public Material scrollMaterial;
    public override void OnMatchStart() {
        base.OnMatchStart();
        LookLerpSpeed = 40;
        MoveLerpSpeed = 40;
    }

    public override Vector3? DetermineBaseFocusPoint() {
        PlayerObj furthestPlayer = UnitySingleton<CheckpointManager>.instance.GetFurthestPlayer();
        return furthestPlayer.nodeIndexDistanceFromStartingPosition.GetWorldPosition(0);
    }

    public override void UpdatePosition(Vector3 focusPoint, bool force = false) {
        base.UpdatePosition(focusPoint, true);

        if (scrollMaterial) {
            // The offset is the wall's position along the rail as a fraction of all rail points.
            scrollMaterial.mainTextureOffset = new Vector2(0, (currentClosestRailNodeIndex.closestNodeIndex - followOffsetT) / rail.totalNodes);
        }
    }

    public override Vector3 WhereToLook() {
        return currentClosestRailNodeIndex.GetWorldPosition(-followOffsetT + 1);
    }
}
