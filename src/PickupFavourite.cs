/// <summary>
/// Equipping instantiates a copy of the favourite pickup that PickupManager returns for the
/// vehicle's player and equips that copy instead; if the copy refuses, it is destroyed and Equip
/// returns false.
/// </summary>
public class PickupFavourite : IPickup
{
    public override bool Equip(VehicleController vehicle)
    {
        IPickup favourtePickup = PickupManager.instance.GetFavouritePickupFor(vehicle.player); ;

        var pickupInstantiated = (IPickup)Instantiate(favourtePickup);
        if (!pickupInstantiated.Equip(vehicle))
        {
            Destroy(pickupInstantiated.gameObject);
            return false;
        }

        return true;
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodFavourite);
    }
    protected override IPickupAI GetAIBehaviour()
    {
        return new PAIMines(this);
    }
}
