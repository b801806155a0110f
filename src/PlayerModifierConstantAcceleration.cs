/*
 * Copies the chosen constant-acceleration mode onto the player's vehicle controller, at round
 * start only.
 */
using UnityEngine;

public class PlayerModifierConstantAcceleration : GameModifier
{
    public enum ConstantAcceleration { Off, OnNoBrakes, OnWithBrakes, OffNoBrakes }
    public ConstantAcceleration constantAcceleration;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
        player.vehicleController.constantAcceleration = constantAcceleration;
    }
}
