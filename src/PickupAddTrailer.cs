/// <summary>
/// On equip, adds a trailer through the owner's trailer spawner, then starts use at once.
/// </summary>
public class PickupAddTrailer : IPickupTimed
{
    protected override void OnEquip()
    {
        owner.trailerSpawner.AddTrailer();

        Use(IPickup.UseState.Start);
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodAddTrailer);
    }
}
