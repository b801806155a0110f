/// <summary>
/// The condition holds when this player is the current track-position leader.
/// </summary>
public class PlayerModifierLeadWholeRacePoints : PlayerModifierPointsConditionForWholeRace
{
    protected override bool Condition(PlayerObj player = null)
    {
        return (GameController.instance.TrackPositionLeader == player);
    }
}
