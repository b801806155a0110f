/*
 * Slider modifier whose float value is copied into the player's VariableBounce component at round
 * start.
 */
using UnityEngine;

public class PlayerModifierBounce : GameModifierSlidable
{
    public float bounce;
    public PhysicMaterial thisIsTheWorldWayToDoThis;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.GetComponent<VariableBounce>().bounce = bounce;
    }

    public override void ApplyValue(float value)
    {
        bounce = value;
    }

    public override float GetValue()
    {
        return bounce;
    }
}
