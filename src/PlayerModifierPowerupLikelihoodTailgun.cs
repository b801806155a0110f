/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the tailgun entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodTailgun : PlayerModifierPowerupLikelihood { }
