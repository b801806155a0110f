/*
 * A timed pickup that heals once when equipped. It adds healFrequency / healTime × healAmount to
 * the owner's health, clamped between 0 and the health set in the player's health modifier row.
 * For example, 1 / 5 × 50 adds 10. It then starts its timed use, and ignores dequip requests while
 * time remains.
 */
using UnityEngine;

public class PickupRepairKit : IPickupTimed
{
    public float healAmount;
    public float healTime;
    public float healFrequency;

    protected override void OnEquip(){
        TypedGameModifierRow<PlayerModifierHealth> playerHealth = new TypedGameModifierRow<PlayerModifierHealth>(owner.player.playerNumber);

        var heal = Mathf.Clamp(owner.health + healFrequency / healTime * healAmount, 0f, playerHealth.selected.health);

        // just set first to cap heal inside Game Rules
        owner.SetHealth(heal, true);

        Use(IPickup.UseState.Start);
    }

    protected override void OnDequip(){
        if(timeRemaining > 0) return;
        base.OnDequip();
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodRepairKit);
    }
}
