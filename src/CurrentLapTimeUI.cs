using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the running lap time for the player of the enclosing split-screen camera, blank during the
/// round intro and only updated while the canvas is enabled.
/// </summary>
public class CurrentLapTimeUI : MonoBehaviour {
    public Text timeField;

    private SplitScreenCamera parent;
    private Canvas parentCanvas;

    private void Start() {
        parent = GetComponentInParent<SplitScreenCamera>();
        parentCanvas = GetComponentInParent<Canvas>();
    }

    private void Update() {
        if (!parentCanvas.enabled) return;
        if (GameController.instance.state == GameController.State.RoundIntro) {
            timeField.text = string.Empty;
        }
        if (GameController.instance.state == GameController.State.Round) {
            // Elapsed time is measured against the player's lapStartTime using the game's adjusted
            // level time.
            timeField.text = ConvertToTimeFormat(Globals.adjustedTimeSinceLevelLoad - parent.playerObj.lapStartTime);
        }
    }

    private string ConvertToTimeFormat(float timeIn) {
        float minutes = Mathf.Floor(timeIn / 60); // between 0 and 59
        float seconds = Mathf.Floor(timeIn - minutes * 60); // between 0 and 59
        float temp = timeIn - Mathf.Floor(timeIn); // removing seconds and minutes
        float miliSeconds = temp * 1000; // between 0 and 999
        // Example: 75.25 s gives 1 minute, 15 seconds and 250 milliseconds, printed as
        // "01:15:250".
        return string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, miliSeconds);
    }
}
