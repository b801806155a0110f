/*
 * Base for powerup modifiers. At round start it maps every player to that player's
 * PowerupController for this modifier's button slot, then installs itself as the given player's
 * powerup with powerupLastApplied set to float.MinValue. A mid-round change re-initialises that
 * controller. The four Powerup hooks are empty here for subclasses to override.
 */
using System.Collections.Generic;

public class PlayerModifierPowerup : GameModifier
{
    /// <summary>
    /// PlayerModifierRowPowerup.Init copies the row's assignment into this field.
    /// </summary>
    [UnityEngine.HideInInspector] public PowerUpAssignment buttonAssignment;

    protected Dictionary<PlayerObj, PowerupController> powerupController;
    public string helpDescription;

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);

        // Rebuilt every round, so OnChangeMidRound relies on OnRoundStart having filled it first.
        powerupController = new Dictionary<PlayerObj, PowerupController>();
        for (int i = 0; i < GameController.instance.playerObjs.Length; i++)
            powerupController.Add(GameController.instance.playerObjs[i], GameController.instance.playerObjs[i].powerupController[buttonAssignment]);

        powerupController[ball].powerup = this;
        powerupController[ball].powerupLastApplied = float.MinValue;
    }

    public override void OnChangeMidRound(PlayerObj ball)
    {
        base.OnChangeMidRound(ball);
        powerupController[ball].Init();
    }

    public virtual void PowerupInit(PlayerObj ball)
    {
    }

    public virtual void PowerupActionDown(PlayerObj ball)
    {
    }

    public virtual void PowerupActionHold(PlayerObj ball)
    {
    }

    public virtual void PowerupActionUp(PlayerObj ball)
    {
    }
}
