/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the shocker entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodShocker : PlayerModifierPowerupLikelihood { }
