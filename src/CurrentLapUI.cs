using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows "current lap/total laps" during the round intro and round, for the enclosing split-screen
/// camera's player or, without one, for the track position leader. The lap limit is read from the
/// selected world modifier at each round start, and the text is cleared at round start and end.
/// </summary>
public class CurrentLapUI : IListenToMainGameEvents {
    public Text textField;

    private SplitScreenCamera parent;
    private TypedGameModifierRow<WorldModifierRoundEndsOnLapLimit> lapLimitRow;
    private Canvas parentCanvas;
    private int totalLaps;
    private bool shouldDisplay {
        get {
            if (!parentCanvas.enabled)
                return false;
            // A display outside any split-screen camera hides itself while the split-screen camera
            // type is active.
            if (parent == null && GameEventSingleton<CameraController>.instance.currentType == GameCamera.Type.SplitScreen)
                return false;
            // A limit of 0 or int.MaxValue is not shown.
            return totalLaps != 0 && totalLaps < int.MaxValue;
        }
    }

    private void Start() {
        parentCanvas = GetComponentInParent<Canvas>();
        parent = GetComponentInParent<SplitScreenCamera>();
        lapLimitRow = new TypedGameModifierRow<WorldModifierRoundEndsOnLapLimit>();
    }

    public override void OnRoundStart() {
        base.OnRoundStart();
        totalLaps = lapLimitRow.selected.lapLimit;
        textField.text = string.Empty;
    }

    public override void OnRoundEnd() {
        base.OnRoundEnd();
        textField.text = string.Empty;
    }

    private void Update() {
        if (shouldDisplay) {
            if (GameController.instance.state == GameController.State.Round ||
                GameController.instance.state == GameController.State.RoundIntro) {
                if (parent != null) {
                    textField.text = GetCurrentLap(parent.playerObj) + "/" + totalLaps;
                } else {
                    var player = GameController.instance.TrackPositionLeader;
                    textField.text = GetCurrentLap(player) + "/" + totalLaps;
                }
            }
        }
    }

    private int GetCurrentLap(PlayerObj player) {
        // Rounded up and kept within 1..totalLaps: 2.3 laps shows lap 3, 0 shows 1, and laps
        // beyond the limit show the limit.
        int currentLap = Mathf.CeilToInt(player.statistics.laps);
        if (currentLap <= 0)
            currentLap = 1;
        if (currentLap > totalLaps)
            currentLap = totalLaps;
        return currentLap;
    }
}
