using UnityEngine;

/// <summary>
/// Paired with a twin edge; when the track-wall gap modifier is set to Teleport, its collider
/// becomes a trigger and a car inside it is mirrored across the midpoint between the pair.
/// </summary>
public class TrackEdgeTeleporter : MonoBehaviour {
    public TrackEdgeTeleporter twin;

    private TypedGameModifierRow<WorldModifierTrackWallsGapEffect> gapEffectRow;
    private new Collider collider;

    private void Start() {
        gapEffectRow = new TypedGameModifierRow<WorldModifierTrackWallsGapEffect>();
        collider = GetComponent<Collider>();
    }

    private void Update() {
        collider.isTrigger = gapEffectRow.selected.type == WorldModifierTrackWallsGapEffect.Type.Teleport;
    }

    private void OnTriggerStay(Collider carCollider) {
        if (gapEffectRow.selected.type != WorldModifierTrackWallsGapEffect.Type.Teleport) return;
        var player = carCollider.GetComponentInParent<PlayerObj>();
        if (player == null) return;
        var controller = player.vehicleController;
        if (controller.teleportCooldown > 0f) return;
        // Example: edges at x=10 and x=-10 give center 0 and, after the swap, axis (0,0,1); a car
        // at (9,0,3) reflects to (9,0,-3), negates to (-9,0,3) and lands there, keeping its own
        // height.
        if (collider.bounds.Contains(controller.transform.position)) {
            var teleportCenter = (transform.position + twin.transform.position) / 2f;
            var toTwin = (transform.position - twin.transform.position).normalized;
            var tempZ = toTwin.z;
            toTwin.z = toTwin.x;
            toTwin.x = tempZ;

            var reflected = -Vector3.Reflect(controller.transform.position - teleportCenter, toTwin) + teleportCenter;
            var teleportPoint = new Vector3(reflected.x, controller.transform.position.y, reflected.z);
            Debug.Log($"<color=#FFFF00>{controller.transform.position} -> {teleportPoint}</color>");
            controller.transform.position = teleportPoint;
            // The cooldown stops any teleport, including the twin's, while it is above zero.
            controller.teleportCooldown = 0.25f;
        }
    }
}
