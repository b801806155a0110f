/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the lose-points entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodLosePoints : PlayerModifierPowerupLikelihood { }
