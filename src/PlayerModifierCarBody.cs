/*
 * Holds a body type. A mid-round change asks the player's vehicle bodies to reapply the modifier
 * body.
 */
using UnityEngine;

public class PlayerModifierCarBody : GameModifier
{
    public enum Type { MuscleCar, Truck, Bus, Hotrod, SportCar, PickupTruck, GolfCart, BananaMobile, BrickMobile }
    public Type type;

    public override void OnChangeMidRound(PlayerObj player = null)
    {
        player.vehicleBodies.ApplyModifierBody();
    }
}
