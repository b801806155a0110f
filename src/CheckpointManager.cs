/*
 * Tracks race progress along the level's track rail and places vehicles at respawn checkpoints.
 * Each frame, Update turns every enabled player's position into a rail distance, lap count and
 * sector count, then records sector and lap times from their increases and shows time-trial
 * splits. GetPlayerOrder ranks players by that distance once per frame, and the furthest and
 * losing player queries read from it. OnMatchStart rebuilds the checkpoint list and clears the
 * respawn state. OnRoundStart resets each player's distance and calls RespawnAllVehicles, which
 * lays players out at the next respawn checkpoint in the spawn-order modifier's order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckpointManager : UnitySingleton<CheckpointManager> {
    public Checkpoint[] checkpoints;

    public int checkpointCount { get { return checkpoints.Length; } }

    [System.Obsolete("Use LevelManager.instance.trackRail instead!")]
    public Rail levelRail {
        get {
            return rail;
        }
    }
    /// <summary>
    /// Null whenever no LevelManager exists, which is why Update returns early in that case.
    /// </summary>
    Rail rail {
        get {
            return GameEventSingleton<LevelManager>.exists ? GameEventSingleton<LevelManager>.instance.trackRail : null;
        }
    }

    /// <summary>
    /// Respawn search state: a search starts after previousRoundMaxCheckpoint, noCheckpointsPassed
    /// adds one more step, and the first search that finds a respawn checkpoint clears it.
    /// </summary>
    int previousRoundMaxCheckpoint = -1;
    int previousRoundNumCheckpointsPassed = 0;
    bool noCheckpointsPassed = false;

    int startDistance;

    [SerializeField] List<PlayerObj> DEBUGORDER;
    [SerializeField] int[] DEBUGNODEDISTANCES = new int[4];

    /// <summary>
    /// Shared buffer returned by GetPlayerOrder; lastFrameObjsCalculated holds the frame it was
    /// last sorted in, so every caller in one frame gets the same list instance.
    /// </summary>
    List<PlayerObj> objs = new List<PlayerObj>(8);
    int lastFrameObjsCalculated = -1;

    TypedGameModifierRow<WorldModifierSpawnOrder> spawnOrderRow;
    TypedGameModifierRow<PlayerModifierSpawnDirection> spawnDirection;
    TypedGameModifierRow<WorldModifierTrackClearMode> trackClearModeRow;
    TypedGameModifierRow<WorldModifierRoundEndsOnLapLimit> lapLimitRow;
    TypedGameModifierRow<WorldModifierTrackStartingGrids> trackStartingGridsRow;

    void Awake() {
        // The singleton is assigned in Awake so other objects can use it from their own Start.
        _instance = this;
    }

    void Start() {
        // All rows use index 0, the world-wide selection.
        spawnOrderRow      = new TypedGameModifierRow<WorldModifierSpawnOrder>(0);
        spawnDirection     = new TypedGameModifierRow<PlayerModifierSpawnDirection>(0);
        trackClearModeRow  = new TypedGameModifierRow<WorldModifierTrackClearMode>(0);
        lapLimitRow        = new TypedGameModifierRow<WorldModifierRoundEndsOnLapLimit>(0);
        trackStartingGridsRow = new TypedGameModifierRow<WorldModifierTrackStartingGrids>(0);
    }

    void Update() {
        // Re-created if the Inspector leaves it null or shorter than four, since it is indexed by
        // player number below.
        if(DEBUGNODEDISTANCES == null || DEBUGNODEDISTANCES.Length < 4) {
            DEBUGNODEDISTANCES = new int[4];
        }
        if(!GameEventSingleton<LevelManager>.exists) {
            return;
        }
        var playerObjs = GameController.instance.playersEnabled;
        foreach(var p in playerObjs) {
            // The player's previous rail distance, wrapped to a node index, is the search hint for
            // the nearest node.
            p.nearestRailIndex = rail.GetNearestNodeIndex(p.transform.position, rail.WrapListIndex(p.stats.distanceTravelledBADNAME), int.MaxValue);
            p.nodeIndexDistanceFromStartingPosition.Update(p.transform.position);
            p.nodeIndexDistanceFromStartingGridPosition.Update(p.transform.position);

            //FLOORING TO INT
            p.stats.distanceTravelledBADNAME = (int)p.nodeIndexDistanceFromStartingGridPosition.nodeIndexDistance;
            
            //Actual Lap code
            int prevNumLaps = Mathf.FloorToInt(p.statistics.laps);
            int prevNumSectors = p.statistics.sectorCount;

            p.statistics.laps = p.nodeIndexDistanceFromStartingGridPosition.lapCount;
            int sectorsPerLap = trackStartingGridsRow.selected.locationsPerLap;
            // Sectors come from the fractional lap count: with 4 locations per lap and lapCount
            // 1.6, 6.4 floors to 6. The Max keeps the count from falling when driving backwards,
            // but a negative lap count, behind the grid, resets it to 0.
            int calculatedSectors = Mathf.FloorToInt(p.nodeIndexDistanceFromStartingGridPosition.lapCount * sectorsPerLap);
            p.statistics.sectorCount = Mathf.Max(calculatedSectors, p.statistics.sectorCount);
            if(p.nodeIndexDistanceFromStartingGridPosition.lapCount < 0)
                p.statistics.sectorCount = 0;

            // float.PositiveInfinity serves as the not-yet-finished marker.
            if(p.statistics.laps >= lapLimitRow.selected.lapLimit && p.statistics.lapsCompletedTime == float.PositiveInfinity) { //Set completion time once.
                p.statistics.lapsCompletedTime = Globals.adjustedTimeSinceLevelLoad - GameController.instance.roundStartTime;
            }
            //Update Parameters
            int currentLaps = Mathf.FloorToInt(p.statistics.laps);
            int currentSectors = p.statistics.sectorCount;

            // Several sectors crossed in one frame are all added to totalCheckpoints but yield
            // only one sector time.
            int sectorsThisUpdate = currentSectors - prevNumSectors;
            if(sectorsThisUpdate > 0) {
                p.statistics.totalCheckpoints += sectorsThisUpdate;
                // Sector time is measured from the lap start, not from sectorStartTime, so each
                // entry is the elapsed lap time at that sector.
                float sectorTime = Globals.adjustedTimeSinceLevelLoad - p.lapStartTime;
                p.currentLapSectorTimes.Add(sectorTime);
                // No split on a sector that completes a lap, or when the best lap has no entry for
                // it. With 4 per lap, going from 5 to 6 sectors compares against
                // bestLapSectorTimes[1].
                if(currentSectors % sectorsPerLap != 0 && prevNumSectors % sectorsPerLap < p.statistics.bestLapSectorTimes.Count && GameStyle.currentStyle.style == GameStyle.Style.TimeTrial) {
                    string split = SplitText(p.statistics.bestLapSectorTimes[prevNumSectors % sectorsPerLap], sectorTime);
                    p.DoActionOnCarCanvas((c) => {
                        c.DisplayText(split, 3);
                    });
                }
                p.sectorStartTime = Globals.adjustedTimeSinceLevelLoad;
            }

            int lapsThisUpdate = currentLaps - prevNumLaps;
            // prevNumLaps >= 0 ignores the crossing from -1 to 0, so driving up to the line from
            // behind is not recorded as a lap.
            if(lapsThisUpdate > 0 && prevNumLaps >= 0) {
                float lapTime = Globals.adjustedTimeSinceLevelLoad - p.lapStartTime;
                p.statistics.lapTimes.Add(lapTime);
                // No split on the first completed lap (0 to 1), since no earlier lap was recorded.
                if(prevNumLaps > 0 && GameStyle.currentStyle.style == GameStyle.Style.TimeTrial) {
                    string split = SplitText(p.statistics.bestLap, lapTime);
                    p.DoActionOnCarCanvas((c) => {
                        c.DisplayText(split, 3);
                    });
                }
                // This runs after the sector block, so the sector that closed the lap is already
                // in currentLapSectorTimes when it is copied.
                if(p.statistics.bestLap > lapTime) {
                    p.statistics.bestLap = lapTime;
                    p.statistics.bestLapSectorTimes.Clear();
                    p.statistics.bestLapSectorTimes.AddRange(p.currentLapSectorTimes);
                }
                p.lapStartTime = Globals.adjustedTimeSinceLevelLoad;
                p.currentLapSectorTimes.Clear();
            }

            DEBUGNODEDISTANCES[p.playerNumber] = p.stats.distanceTravelledBADNAME;
        }
    }

    public void OnPlayerEnterCheckpoint(PlayerObj player, int checkpointIndex) {
    }

    [Button("Find Checkpoints")]
    public void UpdateCheckpoints() {
        // Reallocated only when the child count changes; entries follow child order, and a child
        // without a Checkpoint leaves a null entry.
        if(checkpoints.Length != transform.childCount) {
            checkpoints = new Checkpoint[transform.childCount];
        }
        for(int i = 0; i < checkpoints.Length; i++) {
            checkpoints[i] = transform.GetChild(i).GetComponent<Checkpoint>();
        }
    }

    public void OnMatchStart() {
        UpdateCheckpoints();
        previousRoundMaxCheckpoint = -1;
        previousRoundNumCheckpointsPassed = 0;
        noCheckpointsPassed = false;
    }

    public void OnRoundStart() {
        previousRoundNumCheckpointsPassed = 0;
        // Set before any lookup so the round's first GetNextRespawnCheckpoint call advances
        // previousRoundMaxCheckpoint; later calls this round, including those below and in
        // RespawnAllVehicles, return that same checkpoint.
        noCheckpointsPassed = true;
        startDistance = rail.GetNearestNodeIndex(GetNextRespawnCheckpoint().transform.position, startDistance, int.MaxValue);
        var playerObjs = GameController.instance.playersEnabled;
        foreach(var p in playerObjs) {
            p.stats.distanceTravelledBADNAME = 0;
            p.stats.checkpointsPassed = 1;
            // Each player's grid tracker restarts at the respawn checkpoint, so this round's
            // distance and laps are measured from there.
            p.nodeIndexDistanceFromStartingGridPosition = new NodeTraversalTracker(rail, GetNextRespawnCheckpoint().transform.position, .05f);
        }
        RespawnAllVehicles();
    }

    public PlayerObj GetFurthestPlayer() {
        var order = GetPlayerOrder();
        DEBUGORDER = order;
        // A player counts only while alive and above the track, except during the round intro,
        // when being alive is enough; otherwise the leader is returned anyway.
        foreach(var p in order) {
            if(p.vehicleController.isAlive) {
                if(p.vehicleController.aboveTrack || GameController.instance.state == GameController.State.RoundIntro) {
                    return p;
                }
            }
        }
        if(!(order.Count > 0))
            return null;
        return order[0];
    }
    public PlayerObj GetLosingPlayer() {
        var order = GetPlayerOrder();
        DEBUGORDER = order;
        // Walks from the back to find the rearmost alive player; with none alive, the last entry
        // is returned.
        for(int i = order.Count - 1; i >= 0; i--) {
            var p = order[i];
            if(p.vehicleController.isAlive) {
                return p;
            }
        }
        if(!(order.Count > 0)) {
            return null;
        }
        return order[order.Count-1];
    }
    public List<PlayerObj> GetPlayerOrder() {
        // Cached per frame: later calls in the same frame get the same list unsorted again, so a
        // change one caller makes is seen by the others.
        if(Time.frameCount == lastFrameObjsCalculated) {
            return objs;
        }
        lastFrameObjsCalculated = Time.frameCount;
        objs.Clear();
        objs.AddRange(GameController.instance.playersEnabled);
        // Descending by distance; players neither alive nor respawning count as 0. List.Sort is
        // not stable, so tied players may come out in any order.
        objs.Sort((a, b) => {
            int distB = b.vehicleController.isAliveOrRespawning ? b.stats.distanceTravelledBADNAME : 0;
            int distA = a.vehicleController.isAliveOrRespawning ? a.stats.distanceTravelledBADNAME : 0;
            return distB.CompareTo(distA);
        });
        return objs;
    }

    public Checkpoint GetNextRespawnCheckpoint() {
        int nextIndex = GetNextRespawnCheckpointIndex();
        return checkpoints[nextIndex];
    }
    public int GetNextRespawnCheckpointIndex() {
        if(checkpoints.Length == 0) {
            Debug.LogError("Track does not contain any checkpoints!");
            return -1;
        }
        if(!GameEventSingleton<LevelManager>.instance.trackRail.looped) {
            return 0;
        }
        // Example with 6 checkpoints, max -1 and the flag set: start is 0 and the scan begins at
        // 1. If checkpoint 1 is a respawn location it is returned and the max becomes 0. The
        // double modulo maps a start of -1 to 5.
        int start = previousRoundMaxCheckpoint + (noCheckpointsPassed ? 1 : 0);
        int startIndex = (start % checkpoints.Length + checkpoints.Length) % checkpoints.Length;
        int index = (start + 1) % checkpoints.Length;
        // The scan wraps and gives up with -1 on reaching startIndex, which is the last candidate
        // checked.
        while(!checkpoints[index].isRespawnLocation) {
            if(index == startIndex) {
                Debug.LogError("No respawn checkpoints available.");
                return -1;
            }
            index = (index + 1) % checkpoints.Length;
        }
        if(noCheckpointsPassed) {
            // Storing index - 1 makes later calls start one before this index and land on it
            // again.
            previousRoundMaxCheckpoint = index - 1;
            noCheckpointsPassed = false;
        }
        return index;
    }

    public void RespawnAllVehicles() {
        SpawnOrder spawnOrder = spawnOrderRow.selected.order;
        int numPlayers = GameController.instance.numPlayers;

        // The starting line moves to the chosen checkpoint before its spawn arrangement is read.
        int nextRespawnCheckpointIndex = GetNextRespawnCheckpointIndex();
        UnitySingleton<TrackGenerator>.instance.SetStartingLine(nextRespawnCheckpointIndex);
        var nextCheckpoint = checkpoints[nextRespawnCheckpointIndex];
        var arrangement = nextCheckpoint.GetCurrentArrangement(SpawnArrangement.SingleFile);

        List<int> sceneScoreIndices;
        // sceneScoreIndices maps each spawn slot to an index into playersEnabled; the default is
        // 0..numPlayers-1.
        if(spawnOrder == SpawnOrder.RankedOrder || spawnOrder == SpawnOrder.ReverseRankedOrder) {
            sceneScoreIndices = new List<int>(8);
            for(int i = 0; i < numPlayers; i++) {
                sceneScoreIndices.Add(i);
            }
            ScoreController.instance.GetTotalScoreRanksNonAlloc(sceneScoreIndices);
        }
        else if(spawnOrder == SpawnOrder.RoundWinner || spawnOrder == SpawnOrder.ReverseRoundWinner) {
            // Copied so the ScoreController's own list is not reordered here.
            sceneScoreIndices = new List<int>(ScoreController.instance.playerIndexAtRank);
        }
        else if(spawnOrder == SpawnOrder.Random) {
            sceneScoreIndices = new List<int>(8);
            for(int i = 0; i < numPlayers; i++) {
                sceneScoreIndices.Add(i);
            }
            // Random order comes from a few pairwise swaps of the identity list.
            for(int i = 0; i < UnityEngine.Random.Range(2, numPlayers); i++) {
                RandomRankSwap(sceneScoreIndices, numPlayers);
            }
        }
        else {
            sceneScoreIndices = new List<int>(8);
            for(int i = 0; i < numPlayers; i++) {
                sceneScoreIndices.Add(i);
            }
        }
        for(int i = 0; i < numPlayers; i++) {
            int index = i;
            // Reverse modes read from the end: with 4 players, slot 0 takes sceneScoreIndices[3].
            if(spawnOrder == SpawnOrder.ReverseRankedOrder || spawnOrder == SpawnOrder.ReverseRoundWinner) {
                index = numPlayers - 1 - i;
            }
            var player = GameController.instance.playersEnabled[sceneScoreIndices[index]];
            var trans  = arrangement.GetChild(i);
            var position = trans.position;
            var rotation = trans.rotation;
            position = FindGround(position, player.vehicleBodies.wheelOffset);

            // Clears a radius of twice the vehicle length around the spawn point.
            GameEventSingleton<Cleaner>.instance.CleanRadius(position, player.vehicleBodies.length * 2);
            player.transform.position = position;
            player.transform.rotation = rotation;
            // A new row per player, so spawn direction is looked up by player, not by slot.
            float spawnRotation = new TypedGameModifierRow<PlayerModifierSpawnDirection>(player.playerNumber).selected.angle;
            player.transform.Rotate(Vector3.up*spawnRotation);
            player.statistics.checkpoint = nextCheckpoint.index;
            // Tracker tolerance is 1 in arenas and 0.05 on tracks.
            player.nodeIndexDistanceFromStartingPosition = new NodeTraversalTracker(rail, player.transform.position, GameEventSingleton<LevelManager>.instance.isArena ? 1f : .05f);
            player.previousCheckpointIndex = nextRespawnCheckpointIndex;
        }
    }

    Vector3 FindGround(Vector3 position, float offset = 0) {
        // Only the GroundPlane layer is hit; the ray starts 1 unit above the point and reaches
        // 1000 units down.
        int LAYERMASK = 1 << (int)Constants.PhysicsLayers.GroundPlane;
        Ray ray      = new Ray() { origin = position + Vector3.up, direction = Vector3.down };
        // On a miss the position is returned unchanged, without the offset.
        if(!Physics.Raycast(ray, out var hitInfo, 1000, LAYERMASK)) {
            Debug.LogWarning("failed to find ground at location "+position);
            return position;
        }

        return hitInfo.point + offset*Vector3.up;
    }

    void RandomRankSwap(List<int> buffer, int playerCount) {
        // Indices stay within the shorter of the buffer and the player count.
        int maxIndex = Mathf.Min(buffer.Count, playerCount);
        int indexA   = UnityEngine.Random.Range(0, maxIndex);
        int indexB   = UnityEngine.Random.Range(0, maxIndex);
        if(indexB == indexA) // Invalid settings
            return;
        int tmp = buffer[indexA];
        buffer[indexA] = buffer[indexB];
        buffer[indexB] = tmp;
    }

    /// <summary>
    /// One decimal place: best 30 and ours 32 give "+2.0s", ours 29.5 gives "-0.5s" from the number
    /// format, equal times give "0.0s".
    /// </summary>
    string SplitText(float best, float ours) {
        var split = ours - best;
        if(split > 0) {
            return string.Format("+{0:0.0}s", split);
        }
        return string.Format("{0:0.0}s", split);
    }
}
