/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the shield entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodShield : PlayerModifierPowerupLikelihood { }
