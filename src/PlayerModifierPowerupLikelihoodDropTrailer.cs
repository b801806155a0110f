/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the drop-trailer entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodDropTrailer : PlayerModifierPowerupLikelihood { }
