/*
 * A timed pickup that takes pointsAmount coins from the owner the moment it is equipped, by adding
 * negative coin points, and then starts its timed use.
 */
using UnityEngine;

public class PickupLosePoints : IPickupTimed
{
    public int pointsAmount;

    protected override void OnEquip(){
        var player = owner.player;
        var points = new Points(){
            type = PointsType.Coin,
            amount = -pointsAmount
        };
        player.AddPoints(points);

        Use(UseState.Start);
    }

    protected override IPickupAI GetAIBehaviour(){
        return new PAIMines(this);
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodLosePoints);
    }
}
