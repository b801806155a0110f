/// <summary>
/// After the base init, copies the row's button assignment into each modifier. Every modifier in
/// the row must be a PlayerModifierPowerup, or the as-cast yields null and the assignment throws.
/// </summary>
public class PlayerModifierRowPowerup : GameModifierRow
{
    public PowerUpAssignment buttonAssignment;

    public override void Init()
    {
        base.Init();
        for (int i = 0; i < modifiers.Length; i++)
        {
            (modifiers[i] as PlayerModifierPowerup).buttonAssignment = buttonAssignment;
        }
    }
}
