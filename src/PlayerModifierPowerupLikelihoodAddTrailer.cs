/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the add-trailer entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodAddTrailer : PlayerModifierPowerupLikelihood { }
