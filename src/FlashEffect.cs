/*
 * Tracks a timed flash on the ScreenOverlay that the RequireComponent attribute guarantees: Flash
 * and Stop only move a start time and a flag.
 */
using UnityEngine;

[RequireComponent(typeof(UnityStandardAssets.ImageEffects.ScreenOverlay))]
public class FlashEffect : MonoBehaviour {

    [Readonly,SerializeField]
    private UnityStandardAssets.ImageEffects.ScreenOverlay _overlay;
    public AnimationCurve fadeIn;
    public AnimationCurve fadeOut;

    private float fadeInDuration = 1;
    private float fadeOutDuration = 2;
    private float duration = 2;

    [Readonly,SerializeField]
    private float _starttime;
    [Readonly,SerializeField]
    private bool _flashing;

    public float intensity = -10;

    void Awake() {
        this._overlay = this.GetComponent<UnityStandardAssets.ImageEffects.ScreenOverlay>();
    }

    void Update() {
        if (!_flashing)
            return;
    }

    [Button]
    public void Flash(float duration = 2){
        this.duration = duration;
        // A new flash backdates its start by fadeInDuration, while a repeat call during a flash
        // resets the start to now.
        _starttime = Time.time - (_flashing ? 0 : fadeInDuration);
        _flashing = true;
    }

    public void Stop(){
        if (!_flashing) return;
        // Backdating past fade-in plus duration places the flash at the start of its fade-out.
        _starttime = Time.time - fadeInDuration - duration;
    }
}
