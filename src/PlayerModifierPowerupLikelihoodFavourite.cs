/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the favourite entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodFavourite : PlayerModifierPowerupLikelihood { }
