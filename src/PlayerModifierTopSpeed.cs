/*
 * Slider modifier that writes its float into the player vehicle's maxSpeed at round start.
 */
using UnityEngine;

public class PlayerModifierTopSpeed : GameModifierSlidable
{
    public float topSpeed;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.vehicleController.maxSpeed = topSpeed;
    }

    public override void ApplyValue(float value)
    {
        topSpeed = value;
    }

    public override float GetValue()
    {
        return topSpeed;
    }
}
