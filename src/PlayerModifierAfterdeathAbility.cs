/*
 * Gives a player's afterdeath controller the ability chosen by this modifier at round start.
 */
using UnityEngine;

public class PlayerModifierAfterdeathAbility : GameModifier
{
	public AfterdeathController.AfterdeathAbility ability;

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);
        AfterdeathController ad = GameController.instance.afterdeathCanvas.GetController(ball);
        // Players without an afterdeath controller are skipped.
        if (ad)
            ad.SetAbility(ability);
    }
}
