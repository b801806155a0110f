/*
 * Holds a single IPickup reference and no behaviour.
 */
using UnityEngine;

public class PlayerModifierFavouritePowerup : GameModifier
{
    public IPickup powerup;
}
