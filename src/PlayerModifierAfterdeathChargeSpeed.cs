/*
 * Slider-driven charge speed, copied at each round start into the afterdeath controller that
 * afterdeathCanvas returns for the given player.
 */
using UnityEngine;

public class PlayerModifierAfterdeathChargeSpeed : GameModifierSlidable
{
	public float chargeSpeed;

	public PlayerModifierAfterdeathChargeSpeed ()
	{
	}

	public override void OnRoundStart (PlayerObj ball)
	{
		base.OnRoundStart (null);
		for (int i = 0; i < GameController.instance.afterdeathCanvas.Length; i ++)
		GameController.instance.afterdeathCanvas.GetController(ball).chargeSpeed = chargeSpeed;
	}

    public override void ApplyValue(float value)
    {
        chargeSpeed = value;
    }
    public override float GetValue()
    {
        return chargeSpeed;
    }
}
