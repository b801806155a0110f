/// <summary>
/// Holds a flag, off by default, for allowing duplicate colours.
/// </summary>
public class WorldModifierAllowDuplicateColours : GameModifier
{
    public bool allowed = false;
}
