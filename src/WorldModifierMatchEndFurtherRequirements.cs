/*
 * Checks extra conditions that must hold before a match may end, and lists the players they
 * concern. CheckMatchEndFurtherRequirementsMet compares the round leader with the total-score
 * leader and looks for a tie at the top. It fills affectedPlayers and sets
 * GameController.tieBreaker when there is a tie. Awake must run before the check, because it
 * builds the row lookup.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WorldModifierMatchEndFurtherRequirements : GameModifier
{
    public bool breakTies = false;
    public bool leaderWinsRound = false;

    [HideInInspector]
    public List<int> affectedPlayers;
    /// <summary>
    /// This is a row lookup for player 0. The tie check reads breakTies from that row's selection,
    /// not from this instance's field.
    /// </summary>
    TypedGameModifierRow<WorldModifierMatchEndFurtherRequirements> matchEndFurtherRequirements;

    public void Awake() {
        //this world modifier is used here, so that the player can choose it in the setup ui
        matchEndFurtherRequirements = new TypedGameModifierRow<WorldModifierMatchEndFurtherRequirements>(0);
    }

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);
    }

    public bool CheckMatchEndFurtherRequirementsMet() {
        PlayerObj[] playerScoreOrder = GameController.instance.playersEnabled;
        bool matchEndFurtherRequirementsMet = true;
        // Cleared on each call, so the list reflects only the current check.
        affectedPlayers.Clear();
        int[] playerIndexAtRank = ScoreController.instance.playerIndexAtRank;
        // finalScoreRanks holds player indices in total-score rank order, and those indices are
        // used to index playersEnabled.
        int[] finalScoreRanks = ScoreController.instance.GetTotalScoreRanks();

        //the leader of the round should also be the leader of the match
        if (leaderWinsRound && playerIndexAtRank[0] != finalScoreRanks[0]) {
            // When this check fails, the total-score leader is added to the affected players.
            matchEndFurtherRequirementsMet = false;
            int player = finalScoreRanks[0];
            if (!affectedPlayers.Contains(player)) {
                affectedPlayers.Add(player);
            }
        }

        //match should only end if it's not a tie
        if (GameController.instance.playersEnabled.Length > 1 && matchEndFurtherRequirements.selected.breakTies && playerScoreOrder[finalScoreRanks[0]].score == playerScoreOrder[finalScoreRanks[1]].score) {
            // Walks down the ranks while each score equals the leader's: totals of 10, 10 and 7
            // add the two players on 10 and stop at 7.
            for (int i = 0; i < playerScoreOrder.Length && playerScoreOrder[finalScoreRanks[i]].score == playerScoreOrder[finalScoreRanks[0]].score; i ++) { 
                int player = finalScoreRanks[i];
                if (!affectedPlayers.Contains(player)) {
                    affectedPlayers.Add(finalScoreRanks[i]);
                }
            }
            GameController.instance.tieBreaker = true;
            matchEndFurtherRequirementsMet = false;
        }
        return matchEndFurtherRequirementsMet;
    }
}
