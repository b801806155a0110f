/*
 * On each FixedUpdate, while the game state lies between RoundIntro and Round, changes the health
 * of every player who has this modifier selected. The change is regenAmount per second. Positive
 * rates raise health through SetHealth, and negative rates deal damage with an unknown source.
 */
using UnityEngine;

public class PlayerModifierHealthRegeneration : GameModifierSlidable
{
    public float regenAmount = 0f;

    public override void OnRoundStart(PlayerObj player)
    {
        base.OnRoundStart(null);
    }

    private void FixedUpdate()
    {
        // Relies on the declared order of the State values, so any state declared between
        // RoundIntro and Round also lets regeneration run.
        if(GameController.instance.state < GameController.State.RoundIntro ||
            GameController.instance.state > GameController.State.Round)
        {
            return;
        }
        for (int i = 0; i < GameController.instance.playerObjs.Length; i++)
        {
            var p = GameController.instance.playerObjs[i];

            if(!IsSelectedModifier(p.playerNumber))
            {
                continue;
            }

            // A zero rate does nothing, and vehicles that are not alive are skipped.
            if (regenAmount != 0f && p.vehicleController.isAlive)
            {
                // Example: a rate of 2 with a 0.02 s step gives 0.04 health.
                float delta = Time.deltaTime * regenAmount;

                if (regenAmount > 0f)
                {
                    float newHealth = p.vehicleController.health + delta;
                    p.vehicleController.SetHealth(newHealth, false);
                }
                else
                {
                    // delta is negative here, so the damage is positive. For example, a rate of -5
                    // with a 0.02 s step deals 0.1.
                    p.vehicleController.DamageImmediate(-delta, DamageSource.Unknown, null);
                }
            }
        }
    }

    public override void ApplyValue(float value)
    {
        regenAmount = value;
    }

    public override float GetValue()
    {
        return regenAmount;
    }
}
