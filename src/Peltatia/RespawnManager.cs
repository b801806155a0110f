/*
 * Runs a vehicle's respawn as a coroutine, using world and per-player modifier rows for the
 * placement type, delay, initial speed and ghosting time. The spawn location is worked out once
 * and then, for the leader-, loser- and average-based types, recalculated every frame until the
 * delay ends. Once the delay is over, the area is cleared through Cleaner, the vehicle is placed,
 * and after a physics step and a frame it gets its initial speed and ghosting. If the game leaves
 * the Round state during the wait, the respawn is aborted instead. The placement helpers read
 * checkpoints, the leading or losing player, the tracked rail position, or the average player
 * position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Peltatia
{
    public class RespawnManager : UnitySingletonPersistent<RespawnManager>
    {
        private TypedGameModifierRow<WorldModifierRespawnType> typeRow;
        private TypedGameModifierRow<PlayerModifierRespawnDelay> delayRow;
        private TypedGameModifierRow<WorldModifierRespawnInitialSpeed> initialSpeedRow;
        private TypedGameModifierRow<PlayerModifierRespawnGhostingDuration> ghostingDurationRow;

        // Use this for initialization
        void Start()
        {
            typeRow = new TypedGameModifierRow<WorldModifierRespawnType>(0);
            delayRow = new TypedGameModifierRow<PlayerModifierRespawnDelay>(0);
            initialSpeedRow = new TypedGameModifierRow<WorldModifierRespawnInitialSpeed>(0);
            ghostingDurationRow = new TypedGameModifierRow<PlayerModifierRespawnGhostingDuration>(0);
        }

        // Update is called once per frame
        void Update()
        {

        }


        /// <summary>
        /// Nothing happens when the player has no respawns left.
        /// </summary>
        public void RespawnVehicle(VehicleController vc)
        {
            if (vc.player.respawnsRemaining > 0)
                StartCoroutine(_RespawnVehicle(vc));
        }

        private IEnumerator _RespawnVehicle(VehicleController vc)
        {
            vc.BeginRespawn();

            // Real time is used, so the wait ignores Time.timeScale.
            float initialTime = Time.realtimeSinceStartup;
            PositionRotation spawnLocation = CalculateRespawnLocation(typeRow.selected.type, vc);
            Vector3 lift = Vector3.zero;
            yield return new WaitForEndOfFrame();

            // The loop ends when the delay passes or the round stops; the state check below
            // decides between spawning and aborting.
            while (Time.realtimeSinceStartup < initialTime + delayRow.selected.duration)
            {
                //Break out if the round has ended
                if (GameController.instance.state != GameController.State.Round)
                    break;


                //Update our a new spawn position 
                //IF we arent randomised
                spawnLocation.position = spawnLocation.position - lift;
                // Before recalculating, the previous frame's lift is removed. This keeps the
                // wheel-height lift from piling up on types that return the old location
                // unchanged.
                if (initialTime == Time.realtimeSinceStartup)
                    spawnLocation = CalculateRespawnLocation(typeRow.selected.type, vc);
                else
                    spawnLocation = CalculateUpdatedRespawnLocation(typeRow.selected.type, vc, spawnLocation);

                // Move the location up by offset
                Vector3 up = spawnLocation.rotation * Vector3.up;
                // The location is raised by the wheel offset along its own up axis, not along
                // world up.
                lift = up * vc.player.vehicleBodies.wheelOffset;
                spawnLocation.position = spawnLocation.position + lift;
                yield return new WaitForEndOfFrame();
            }


            if (GameController.instance.state == GameController.State.Round)
            {
                // Cleanup our spawn area
                Cleaner.instance.CleanRadius(spawnLocation.position, vc.player.vehicleBodies.length * 2);

                //spawn in
                vc.EndRespawn(spawnLocation.position, spawnLocation.rotation);
                // A physics step and then a frame pass before PostRespawn, so the placement has
                // been applied first.
                yield return new WaitForFixedUpdate();

                //Wait for the vehicle to update its position
                yield return new WaitForEndOfFrame();

                vc.PostRespawn(initialSpeedRow.selected.speed, ghostingDurationRow.selected.duration);
            }
            else
            {
                Debug.Log("Aborting");
                vc.AbortRespawn();
            }

        }

        /// <summary>
        /// Unknown types log an error and fall back to placing the vehicle next to the leader.
        /// </summary>
        private PositionRotation CalculateRespawnLocation(RespawnType type, VehicleController vc)
        {

            switch (type)
            {
                default:
                    Debug.LogError("New case added to respawn type? Shouldn't get here. Defaulting to 'next to leader'");
                    return RespawnNextToLeader(vc);
                case RespawnType.NextToLeader:
                    return RespawnNextToLeader(vc);
                case RespawnType.BehindLeader:
                    return RespawnBehindLeader(vc);
                case RespawnType.NextToLoser:
                    return RespawnNextToLoser(vc);
                case RespawnType.BehindLoser:
                    return RespawnBehindLoser(vc);
                case RespawnType.MiddleOfThePack:
                    return RespawnAtAverage(vc);
                case RespawnType.LastSpawn:
                    return RespawnAtLastSpawn(vc);
                case RespawnType.NextSpawn:
                    return RespawnAtNextSpawn(vc);
                case RespawnType.RandomSpawn:
                    return RespawnRandomSpawnLocation(vc);
                case RespawnType.BackOnTrack:
                    return RespawnBackOnTrack(vc);
                case RespawnType.RandomOnTrack:
                    return RespawnRandomOnTrack(vc);
            }
        }

        /// <summary>
        /// Only the types in the default branch move during the delay. Checkpoint, random and
        /// back-on-track results stay fixed, so random choices and checkpoint advances are not
        /// repeated.
        /// </summary>
        private PositionRotation CalculateUpdatedRespawnLocation(RespawnType type, VehicleController vc, PositionRotation old)
        {
            switch (type)
            {
                //In these cases, there is no point updating the previous spawn position since its static.
                //We also don't want to recalculate them to avoid messing with randomness. Better to calculate once at start.
                case RespawnType.LastSpawn:
                case RespawnType.NextSpawn:
                case RespawnType.RandomSpawn:
                case RespawnType.BackOnTrack:
                case RespawnType.RandomOnTrack:
                    return old;

                //Otherwise, recalulate it all.
                default:
                    return CalculateRespawnLocation(type, vc);
            }
        }

        private PositionRotation RespawnRandomOnTrack(VehicleController vc)
        {
            return LevelManager.instance.FindRandomLocation(Random.value);
        }

        private PositionRotation RespawnAtNextSpawn(VehicleController vc)
        {
            // This changes the player's stored checkpoint and wraps around: with 4 checkpoints,
            // index 3 becomes 0.
            vc.player.previousCheckpointIndex = (vc.player.previousCheckpointIndex + 1) % CheckpointManager.instance.checkpointCount;
            Checkpoint checkpoint = CheckpointManager.instance.checkpoints[vc.player.previousCheckpointIndex];
            return new PositionRotation(checkpoint.transform);
        }

        private PositionRotation RespawnAtLastSpawn(VehicleController vc)
        {
            Checkpoint checkpoint = CheckpointManager.instance.checkpoints[vc.player.previousCheckpointIndex];
            return new PositionRotation(checkpoint.transform);
        }

        private PositionRotation RespawnRandomSpawnLocation(VehicleController vc)
        {
            // Any checkpoint can be chosen, using an exclusive upper bound of checkpointCount.
            Checkpoint checkpoint = CheckpointManager.instance.checkpoints[Random.Range(0, CheckpointManager.instance.checkpointCount)];
            return new PositionRotation(checkpoint.transform);
        }

        //Copy our tracking position
        private PositionRotation RespawnBackOnTrack(VehicleController vc)
        {
            return vc.player.nodeIndexDistanceFromStartingGridPosition.GetPositionAndRotation();
        }

        // returns (-1, 1, 0), basically to indicate what way the lead player is.
        // -1 means that the vector2 2 given is clockwise from ours
        // 1 means that its anti clockwise
        // 0 is directly ahead
        private float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
        {
            // The sign of the cross product along up gives the side. For example, fwd (0,0,1),
            // target (1,0,0) and up (0,1,0) give a cross of (0,1,0) and a dot of 1, so the result
            // is 1.
            Vector3 perp = Vector3.Cross(fwd, targetDir);
            float dir = Vector3.Dot(perp, up);

            if (dir > 0f)
            {
                return 1f;
            }
            else if (dir < 0f)
            {
                return -1f;
            }
            else
            {
                return 0f;
            }
        }

        private PositionRotation RespawnNextToLeader(VehicleController vc)
        {
            var leadingPlayer = CheckpointManager.instance.GetFurthestPlayer();
            var track = leadingPlayer.GetClosestTrackCentreAndDirection(true, 0);


            float dir = AngleDir(leadingPlayer.transform.forward, track.position - leadingPlayer.transform.position, track.rotation * Vector3.up);

            // The vehicle is placed 5 units from the leader along the track's right axis, on the
            // side given by dir. If dir is 0, it lands on the leader's position.
            track.position = leadingPlayer.transform.position + (dir * 5.0f * Vector3.Normalize(track.rotation * Vector3.right));
            return track;
        }

        private PositionRotation RespawnNextToLoser(VehicleController vc)
        {
            var leadingPlayer = CheckpointManager.instance.GetLosingPlayer();
            var track = leadingPlayer.GetClosestTrackCentreAndDirection(true, 0);

            float dir = AngleDir(leadingPlayer.transform.forward, track.position - leadingPlayer.transform.position, track.rotation * Vector3.up);
            // Same placement as next-to-leader, but measured from the losing player.
            track.position = leadingPlayer.transform.position + (dir * 5.0f * Vector3.Normalize(track.rotation * Vector3.right));
            return track;
        }

        private PositionRotation RespawnBehindLeader(VehicleController vc)
        {
            var leadingPlayer = CheckpointManager.instance.GetFurthestPlayer();

            PositionRotation track = leadingPlayer.GetClosestTrackCentreAndDirection(true, 0);


            //Respawn behind the leader
            track.position = leadingPlayer.transform.position + (10 * Vector3.Normalize(track.rotation * Vector3.back));
            return track;
        }

        private PositionRotation RespawnBehindLoser(VehicleController vc)
        {
            var leadingPlayer = CheckpointManager.instance.GetLosingPlayer();
            PositionRotation track = leadingPlayer.GetClosestTrackCentreAndDirection(true, 0);

            //Respawn behind the loser
            track.position = leadingPlayer.transform.position + (10 * Vector3.Normalize(track.rotation * Vector3.back));
            return track;
        }

        private PositionRotation RespawnAtAverage(VehicleController vc)
        {
            Vector3? avg = RailFollowingObjectTracker.GetAveragePlayerPosition();
            // Without an average position, this falls back to placing the vehicle behind the
            // leader.
            if (!avg.HasValue) return RespawnBehindLeader(vc);

            // The closest global T along the whole rail is cast to int, which truncates it to a
            // node index whose position and rotation are used.
            return TrackGenerator.instance.rail.GetPositionRotationAtIndex((int)TrackGenerator.instance.rail.GetClosestGlobalTOnLine(0, TrackGenerator.instance.rail.totalNodes - 1, avg.Value));
        }




    }
}
