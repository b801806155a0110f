/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the nothing entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodNothing : PlayerModifierPowerupLikelihood { }
