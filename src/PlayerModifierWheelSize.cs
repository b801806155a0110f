/*
 * Scales the player's wheels by the slider value at round start and on a mid-round change, and
 * skips a null player. Unlike most modifiers here, it does not call the base hooks.
 */
using UnityEngine;

public class PlayerModifierWheelSize : GameModifierSlidable
{
    public float size;

    public override void OnRoundStart(PlayerObj player)
    {
        if (player == null) return;
        UpdateWheelSize(player);
    }

    public override void OnChangeMidRound(PlayerObj player = null)
    {
        if (player == null) return;
        UpdateWheelSize(player);
    }

    private void UpdateWheelSize(PlayerObj player)
    {
        player.vehicleController.wheels.SetScale(size);
    }

    public override void ApplyValue(float value)
    {
        size = value;
    }

    public override float GetValue()
    {
        return size;
    }
}
