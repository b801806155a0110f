/*
 * Slider modifier for the number of voting choices, truncating slider values to integers.
 */
using UnityEngine;

public class WorldModifierVotingChoiceCount : GameModifierSlidable {
	public int choiceCount;

    public override void ApplyValue(float value) { choiceCount = (int)value; }
    public override float GetValue() { return choiceCount; }
}
