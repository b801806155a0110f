/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the homing-missile entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodHomingMissile : PlayerModifierPowerupLikelihood { }
