/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the plasma-balls entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodPlasmaBalls : PlayerModifierPowerupLikelihood { }
