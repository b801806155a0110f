/*
 * Sets PickupManager's grouped-pickups flag once at match start, not every round.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierPowerupGrouping : GameModifier
{
    public bool groupedPickups = false;

    public override void OnMatchStart(PlayerObj player = null)
    {
        PickupManager.instance.groupedPickups = groupedPickups;
    }
}
