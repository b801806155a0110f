/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the laser entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodLaser : PlayerModifierPowerupLikelihood { }
