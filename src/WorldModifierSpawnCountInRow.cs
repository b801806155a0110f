/*
 * Slider modifier for countInEachRow; the cast truncates, so a slider value of 3.8 stores 3.
 */
using UnityEngine;

public class WorldModifierSpawnCountInRow : GameModifierSlidable {
	public int countInEachRow;

    public override void ApplyValue(float value) { countInEachRow = (int)value; }
    public override float GetValue() { return countInEachRow; }
}
