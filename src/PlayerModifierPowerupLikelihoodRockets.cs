/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the rockets entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodRockets : PlayerModifierPowerupLikelihood { }
