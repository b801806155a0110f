/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the speed-boost entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodSpeedBoost : PlayerModifierPowerupLikelihood { }
