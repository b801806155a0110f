/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the flash entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodFlash : PlayerModifierPowerupLikelihood { }
