/*
 * Applies the match's world modifiers to the arena at match start. It switches the wall objects on
 * or off and keeps active only the base and obstacle entries whose type matches the selection. It
 * then has the CheckpointManager rebuild its checkpoint list. Bases are switched before that
 * rebuild because switching a base moves its checkpoints under the CheckpointManager's transform,
 * where the rebuild reads them from.
 */
using System;
using UnityEngine;

public class ArenaController : IListenToMainGameEvents
{
    [Serializable]
    public struct ObstacleReference
    {
        public ArenaController.ObstacleType type;
        public GameObject   gameObject;

        /// <summary>
        /// Only entries tagged with the selected type stay active; with None selected, only entries
        /// tagged None remain.
        /// </summary>
        public void SetActive(ArenaController.ObstacleType current)
        {
            gameObject.SetActive(type.Equals(current));
        }
    }

    [Serializable]
    public struct BaseReference
    {
        public BaseType type;
        public GameObject gameObject;

        public void SetActive(BaseType current)
        {
            bool enabled = type.Equals(current);
            gameObject.SetActive(enabled);
            // Checkpoints are reparented to the CheckpointManager so its child-order lookup in
            // UpdateCheckpoints finds them; once moved they are no longer children of this base.
            Checkpoint[] checkpoints = gameObject.GetComponentsInChildren<Checkpoint>();
            for(int i = 0; i < checkpoints.Length; i++)
            {
                checkpoints[i].gameObject.SetActive(enabled);
                checkpoints[i].transform.SetParent(UnitySingleton<CheckpointManager>.instance.transform);
            }
        }
    }

    public ObstacleReference [] obstacles;
    public BaseReference     [] bases;
    public GameObject        [] walls;
    public Rail              [] wallRails;
    public enum BaseType
    {
        Plain,
        Train,
        Circle,
    }
    public enum ObstacleType
    {
        None,
        CubeWave,
        MeshWave,
        CornerCubes,
        CenterCube,
        SpinnyBeamOfDoom,
    }
    /// <summary>
    /// Each row is built for index 0, so the arena reads one world-wide selection rather than a
    /// per-player one.
    /// </summary>
    TypedGameModifierRow<WorldModifierTrackWalls> _trackWallsRow;
    TypedGameModifierRow<WorldModifierArenaBase> _baseRow;
    TypedGameModifierRow<WorldModifierArenaObstacles> _obstaclesRow;

    void Awake()
    {
        _trackWallsRow = new TypedGameModifierRow<WorldModifierTrackWalls>(0);
        _baseRow       = new TypedGameModifierRow<WorldModifierArenaBase>(0);
        _obstaclesRow  = new TypedGameModifierRow<WorldModifierArenaObstacles>(0);
    }

    public override void OnMatchStart() {
        UpdateWalls();
        UpdateBase();
        UpdateObstacles();
        UnitySingleton<CheckpointManager>.instance.UpdateCheckpoints();
    }

    void UpdateBase() {
        ArenaController.BaseType type = _baseRow.selected.type;
        for(int i = 0; i < bases.Length; i++) {
            bases[i].SetActive(type);
        }
    }

    void UpdateObstacles() {
        ArenaController.ObstacleType type = _obstaclesRow.selected.type;
        for(int i = 0; i < obstacles.Length; i++) {
            obstacles[i].SetActive(type);
        }
    }

    void UpdateWalls() {
        float percentage = _trackWallsRow.selected.likelihoodPercent;
        // Any nonzero likelihood turns every wall on; only exactly 0 turns them off, so 0.5 and
        // 100 behave the same.
        bool on = percentage == 0 ? false : true;
        foreach(var wall in walls) {
            wall.SetActive(on);
        }
    }
}
