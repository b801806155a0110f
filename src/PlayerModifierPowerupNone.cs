/// <summary>
/// Powerup modifier with no overrides, so every action hook does nothing.
/// </summary>
public class PlayerModifierPowerupNone : PlayerModifierPowerup { }
