/*
 * Slider modifier for the voting countdown, stored as the truncated integer slider value.
 */
using UnityEngine;

public class WorldModifierVotingCountdown : GameModifierSlidable {
	public int countdown;

    public override void ApplyValue(float value) { countdown = (int)value; }
    public override float GetValue() { return countdown; }
}
