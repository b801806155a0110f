/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the repair-kit entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodRepairKit : PlayerModifierPowerupLikelihood { }
