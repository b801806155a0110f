using UnityEngine;

/// <summary>
/// Averages the frame rate over half-second windows and draws it as a coloured label, toggled with
/// F3.
/// </summary>
public class FPSCounter : MonoBehaviour {
    public float updateInterval = 0.5f;
    public bool visible;

    public bool dontDestroyOnLoad = true;

    float accum;
    int frames;
    float timeleft;
    string fpsFormatted;
    Color fpsColor;

    void Start() {
        timeleft = updateInterval;
        // When set, the counter survives scene loads.
        if (dontDestroyOnLoad) DontDestroyOnLoad(this);
    }

    void OnGUI() {
        if (!visible) return;
        GUI.color = fpsColor;
        GUI.Button(new Rect(10, 10, 250, 25), fpsFormatted);
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.F3)) visible = !visible;
        timeleft -= Time.deltaTime;
        // Adds each frame's rate, scaled by the time scale; for example 30 frames of 1/60 s at
        // scale 1 sum to 1800, averaging 60 FPS.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0) {
            // Display it
            float fps = accum / frames;
            fpsFormatted = string.Format("{0:F2} FPS", fps);

            if (fps < 10)
                fpsColor = Color.red;
            else if (fps < 30)
                fpsColor = Color.yellow;
            else
                fpsColor = Color.white;

            // The window and both sums restart after each display.
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
