/*
 * When use starts and the pickup is not already in use, sets the owner's flash time to
 * MAX_JAMMER_DURATION, 5 by default.
 */
using System;

/// <summary>
/// pickup class for flashing 
/// </summary>

public class PickupFlash : IPickupTimed
{
    public static float MAX_JAMMER_DURATION = 5f;   

    protected override void OnUse(IPickup.UseState state)
    {
        // The inUse check keeps a repeated Start from refreshing the flash time mid-use.
        if (inUse || state != IPickup.UseState.Start) return;

        base.OnUse(state);

        owner.flashTime = MAX_JAMMER_DURATION;
    }

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodFlash);
    }
    protected override IPickupAI GetAIBehaviour()
    {
        return new PAIFlash(this, 0.85f);
    }
}
