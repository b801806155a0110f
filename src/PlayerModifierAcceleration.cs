/*
 * Slider modifier that stores a float and, at round start, writes it into the player vehicle's
 * base acceleration.
 */
using UnityEngine;

public class PlayerModifierAcceleration : GameModifierSlidable
{
    public float acceleration;
    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.vehicleController.baseAcceleration = acceleration;
    }

    public override void ApplyValue(float value)
    {
        acceleration = value;
    }

    public override float GetValue()
    {
        return acceleration;
    }
}
