/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the cow-catcher entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodCowCatcher : PlayerModifierPowerupLikelihood { }
