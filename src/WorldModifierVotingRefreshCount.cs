/*
 * Slider modifier for the voting refresh count; a slider value of 1.6 stores 1.
 */
using UnityEngine;

public class WorldModifierVotingRefreshCount : GameModifierSlidable {
	public int refreshCount;

    public override void ApplyValue(float value) { refreshCount = (int)value; }
    public override float GetValue() { return refreshCount; }
}
