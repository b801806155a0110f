/*
 * Copies the slider value into the player's CollisionBooster baseBoost at round start. Mid-round
 * changes are not pushed.
 */
using UnityEngine;

public class PlayerModifierCollisionBoost : GameModifierSlidable
{
    public float boost;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.GetComponent<CollisionBooster>().baseBoost = boost;
    }

    public override void ApplyValue(float value)
    {
        boost = value;
    }

    public override float GetValue()
    {
        return boost;
    }
}
