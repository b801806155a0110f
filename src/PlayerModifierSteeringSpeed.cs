/*
 * Slider modifier that writes its float into the player vehicle's base steering, at round start
 * only.
 */
using UnityEngine;

public class PlayerModifierSteeringSpeed : GameModifierSlidable
{
    public float steeringSpeed;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.vehicleController.baseSteering = steeringSpeed;
    }

    public override void ApplyValue(float value)
    {
        steeringSpeed = value;
    }

    public override float GetValue()
    {
        return steeringSpeed;
    }
}
