/*
 * Sets PickupManager's pickup mode at the start of each round.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierPowerupMode : GameModifier
{
    public PickupMode mode;

    public override void OnRoundStart(PlayerObj player = null)
    {
        PickupManager.instance.pickupMode = mode;
    }
}
