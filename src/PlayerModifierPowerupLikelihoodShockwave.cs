/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the shockwave entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodShockwave : PlayerModifierPowerupLikelihood { }
