/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the mine entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodMine : PlayerModifierPowerupLikelihood { }
