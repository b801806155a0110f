/*
 * Holds a fill mode and a colour multiplier. A mid-round change resets the player's vehicle
 * colour.
 */
using UnityEngine;

public class PlayerModifierCarColourFilled : GameModifier
{
    public enum Type { Auto, NotFilled, Filled }

    public Type type;
    public float colourMultiplier;

    public override void OnChangeMidRound(PlayerObj player = null)
    {
        player.vehicleBodies.ResetColor();
    }
}
