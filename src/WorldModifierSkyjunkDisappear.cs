/*
 * Slider modifier storing the skyjunk disappear time in seconds, copied unchanged.
 */
using UnityEngine;

public class WorldModifierSkyjunkDisappear : GameModifierSlidable {
	public float seconds;

    public override void ApplyValue(float value) { seconds = value; }
    public override float GetValue() { return seconds; }
}
