/*
 * Slider-driven cooldown time, copied at round start into the given player's afterdeath
 * controller, which must exist.
 */
using UnityEngine;

public class PlayerModifierAfterdeathCooldown : GameModifierSlidable
{
	public float cooldownTime;

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);
        GameController.instance.afterdeathCanvas.GetController(ball).cooldown = cooldownTime;
    }

    public override void ApplyValue(float value)
    {
        cooldownTime = value;
    }
    public override float GetValue()
    {
        return cooldownTime;
    }
}
