/*
 * Shows the player's hats at round start from round 2 onward, only when this player is the entry
 * that the first GetTotalScoreRanks value indexes.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerObj))]
public class CrownController : IListenToMainGameEvents
{
    PlayerObj player;

    void Start()
    {
        this.player = GetComponent<PlayerObj>();
    }
 
    public override void OnRoundStart()
    {
        base.OnRoundStart();

        bool show = GameController.instance.round > 1 && player == GameController.instance.playersEnabled[ScoreController.instance.GetTotalScoreRanks()[0]];

        this.player.hats.SetState(show);
    }

}
