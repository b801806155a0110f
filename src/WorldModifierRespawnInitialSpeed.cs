/*
 * Works out a respawning car's speed as a share of the top speed currently selected for player 0.
 * Start must run before speed is read, because it builds the row lookup. The slider drives
 * maxSpeedPercent and also forces the proportional type.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class WorldModifierRespawnInitialSpeed : GameModifierSlidable
{
    public enum Type {MaxSpeedProportion, MatchLeader, MatchLoser, MatchAverage, SameAsBeforeDeath};
    TypedGameModifierRow<PlayerModifierTopSpeed> topSpeedRow;

    public float maxSpeedPercent;
    public Type type;

    public void Start() {
        topSpeedRow = new TypedGameModifierRow<PlayerModifierTopSpeed>(0);
    }

    public float speed {
        get {
            switch (type) {
                default:
                    // Every type ends up here: with a topSpeed of 40, a percent of 0.5 gives 20,
                    // and 1.5 is clamped so it gives 40.
                    return topSpeedRow.selected.topSpeed * Mathf.Clamp01(maxSpeedPercent);
            }
        }
    }

    public override void ApplyValue(float value)
    {
        type = Type.MaxSpeedProportion;
        maxSpeedPercent = value;
    }

    public override float GetValue()
    {
        return maxSpeedPercent;
    }

    public override bool IsIncludedInSlider()
    {
        // Only the proportional type appears on the slider.
        return type == Type.MaxSpeedProportion;
    }
}
