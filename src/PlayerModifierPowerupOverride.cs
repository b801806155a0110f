/// <summary>
/// Holds a reference to one powerup likelihood modifier and has no behaviour.
/// </summary>
public class PlayerModifierPowerupOverride : GameModifier
{
    public PlayerModifierPowerupLikelihood powerup;
}
