/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the add-points entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodAddPoints : PlayerModifierPowerupLikelihood { }
