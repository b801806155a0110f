/*
 * Slider modifier that writes its float into the player vehicle's base grip at round start only.
 */
using UnityEngine;

public class PlayerModifierGrip : GameModifierSlidable
{
    public float grip;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.vehicleController.baseGrip = grip;
    }

    public override void ApplyValue(float value)
    {
        grip = value;
    }

    public override float GetValue()
    {
        return grip;
    }
}
