/// <summary>
/// Powerup whose init sets matchType1 on the player's controller after the base init.
/// </summary>
public class PlayerModifierPowerupMatchPowerup1 : PlayerModifierPowerup
{
    public override void PowerupInit(PlayerObj ball)
    {
        base.PowerupInit(ball);

        powerupController[ball].matchType1 = true;
    }
}
