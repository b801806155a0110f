/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the bomb entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodBomb : PlayerModifierPowerupLikelihood { }
