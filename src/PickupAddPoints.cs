/// <summary>
/// On equip, builds a coin Points value from pointsAmount, adds it to the owning player's points,
/// then starts use at once; the AI reuses the mines behaviour.
/// </summary>
public class PickupAddPoints : IPickupTimed
{
	public int pointsAmount;

	protected override void OnEquip()
	{
		var p = owner.player;
		var amount = new Points();
		amount.type = PointsType.Coin;
		amount.amount = pointsAmount;

		p.AddPoints(amount);

		Use(IPickup.UseState.Start);
	}

	protected override IPickupAI GetAIBehaviour()
	{
		return new PAIMines(this);
	}

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodAddPoints);
    }
}
