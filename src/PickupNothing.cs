/*
 * On equip, this pickup tints its particles to the owner's color and schedules Dequip after the
 * particle system's duration; it has no other effect.
 */
using UnityEngine;

public class PickupNothing : IPickup
{
    public ParticleSystem particles;

    protected override void OnEquip(){
        var main = particles.main;
        main.startColor = owner.player.Color;

        Invoke("Dequip", particles.main.duration);
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodNothing);
    }

    protected override IPickupAI GetAIBehaviour(){
        return new PAIMines(this);
    }
}
