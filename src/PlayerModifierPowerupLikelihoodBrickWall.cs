/// <summary>
/// A distinct PlayerModifierPowerupLikelihood type for the brick-wall entry, adding nothing.
/// </summary>
public class PlayerModifierPowerupLikelihoodBrickWall : PlayerModifierPowerupLikelihood { }
