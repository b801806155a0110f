/*
 * Applies the chosen end-of-round action to cars. HandlePlayerCompletedLapsAction runs it once per
 * player per round when that player completes, and also shows the end-of-race view. OnRoundEnd
 * runs the action for every enabled player. OnRoundStart resets the per-player completed flags.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class WorldModifierRoundEndsCarAction : GameModifier
{
    public enum Action {ContinueDriving, Explode, Stop, ContinueDrivingAI}
    public Action action;

    /// <summary>
    /// Completion flags indexed by playerNumber, with room for four players.
    /// </summary>
    bool[] playersCompleted = new bool[4];

    public override void OnRoundStart(PlayerObj ball)
    {
        for (int i = 0; i < playersCompleted.Length; i++) {
            playersCompleted[i] = false;
        }
        base.OnRoundStart(null);
    }

    public override void OnRoundEnd(PlayerObj player = null)
    {
        base.OnRoundEnd(player);
        for (int i = 0; i < GameController.instance.playersEnabled.Length; i ++) {
            HandlePlayerAction(GameController.instance.playersEnabled[i]);
        }
    }

    public void HandlePlayerCompletedLapsAction(PlayerObj player) {
        // The lap check calls this on every physics step, so returning on a set flag keeps the
        // camera call and the action to once per player per round.
        if (playersCompleted[player.playerNumber]) { return; }
        playersCompleted[player.playerNumber] = true;
        player.splitScreenCamera.ShowEndOfRace();

        Debug.Log("action for player " + player.playerNumber + " is " + action);
        HandlePlayerAction(player);
    }

    public void HandlePlayerAction(PlayerObj player) {
        // A null player is ignored, so the round-end loop tolerates empty slots.
        if (player == null) { return; }
        switch(action) {
            case Action.ContinueDriving:
                break;
            case Action.Explode:
                ExplosionUtil.Explode(player.transform.position, GlobalsSingleton.instance.endRoundExplosion, null, null, player, DamageSource.Explosion);
                player.respawnsRemaining = 0;
                break;
            case Action.Stop:
                player.vehicleController.overrideToBeStationary = true;
                break;
            case Action.ContinueDrivingAI:
                //just tell the player obj to set isAI to true
                player.forcePlayerIsAI = true;
                break;
        }
    }
}
