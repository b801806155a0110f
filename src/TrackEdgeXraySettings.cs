using UnityEngine;

/// <summary>
/// Each frame passes the leading car's nearest rail node index and the track's node count to this
/// renderer's material, and zeroes both on quit.
/// </summary>
public class TrackEdgeXraySettings : MonoBehaviour {
    private new Material material;

    private void Start() {
        material = GetComponent<MeshRenderer>().material;
    }

    private void Update() {
        material.SetFloat("_LeadingCarTrackNodeIndex", (float) CheckpointManager.instance.GetFurthestPlayer().nearestRailIndex);
        material.SetFloat("_MaxNodeIndex", GameEventSingleton<LevelManager>.instance.trackRail.totalNodes);
    }

    private void OnApplicationQuit() {
        material.SetFloat("_LeadingCarTrackNodeIndex", 0);
        material.SetFloat("_MaxNodeIndex", 0);
    }
}
