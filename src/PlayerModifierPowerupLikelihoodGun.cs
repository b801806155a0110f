/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the gun entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodGun : PlayerModifierPowerupLikelihood { }
