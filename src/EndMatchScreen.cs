/*
 * Shows the end-of-match winner screen and then returns to the main menu. Display runs as a
 * coroutine: it closes the scoreboard, sets up the status bar, fills the UI with a winner picked
 * by GetWinningPlayer, then waits for Update to flag a Select or Escape press before closing and
 * calling End. Awake must run first, since it sets the static instance, fetches the zoomer and
 * hides the canvas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using InControl;

public class EndMatchScreen : MonoBehaviour 
{
	public static EndMatchScreen instance;

	[HideInInspector]
	public CanvasZoomer zoomer;
    private Canvas canvas;

	public Text mainText;
    public LocalizedTerm mainMenuText;
    public LocalizedTerm statsText;
    public Image winnerGlow;
    public AvatarImage avatar;

    private bool inputRecieved = false;

    private void Awake()
    {
        instance = this;
        canvas = GetComponent<Canvas>();
        zoomer = GetComponent<CanvasZoomer>();
        // The zoomer is set up here so Display can Open and Close it later.
        zoomer.Init();
        canvas.enabled = false;
    }

    public IEnumerator Display() 
	{
        GameController.instance.state = GameController.State.MatchScores;

        GenerateScoreboard.instance.zoomer.Close(false, true);

        SetButtons();
        inputRecieved = false;
        // Opening does not block; the winner fields below are filled while the zoom animation
        // plays.
        zoomer.Open(false, () =>
        {

        });
        PlayerObj chosenWinner = GetWinningPlayer();
        if (mainText)
            mainText.text = chosenWinner.GetPlayerName().ToUpper();
        if(avatar)
            avatar.SetUserIndex(chosenWinner.playerNumber);
        if(winnerGlow)
            winnerGlow.color = chosenWinner.Color;
        MatchPlayerColourUI[] colours = GetComponentsInChildren<MatchPlayerColourUI>();
        for (int i = 0; i < colours.Length; i++)
        {
            colours[i].ball = chosenWinner;
            colours[i].ForceUpdate();
        }
        // The wait only ends when Update sets the flag, and Update ignores input until the canvas
        // is enabled and the zoomer has stopped animating.
        while (!inputRecieved)
        {
                yield return new WaitForEndOfFrame();
        }
        // The flag is reset so a later Display call waits for a fresh press again.
        inputRecieved = false;
        zoomer.Close(false, true, () =>
        {
            
        });

		
        End ();
        
	}

	public static void End ()
	{
        GameController.instance.RestoreSettingsFromStartOfMatch();
		GameController.instance.ReturnToMainMenu (GameModifierRow.Changable.AtMenuOnly);
    }

	public void SetButtons ()
	{
		MenuActionSet mas = Platform.MenuActionSet;
        UnitySingleton<StatusBar>.instance.SetActions(new List<ActionButton> 
		{  new ActionButton  (mas.Select, mainMenuText) });
	}

	void Update () 
	{
		if (canvas.enabled && !zoomer.animating)
        {
            if (Platform.MenuActionSet.Select.WasPressed || UnitySingleton<Keyboard>.instance.escape)
            {
                inputRecieved = true;
            }
        }
    }

    private PlayerObj GetWinningPlayer()
    {
        // Expects at least one ranked index; the first entry is taken as holding the top total
        // score.
        int[] totalScoreRanks = ScoreController.instance.GetTotalScoreRanks();
        int topTotalScore = GameController.instance.playersEnabled[totalScoreRanks[0]].score;
        int topScorerCount = 1;
        // Counts how many leading ranks share the top score; for scores ranked 7, 7, 5 this stops
        // at 2.
        while (topScorerCount < totalScoreRanks.Length && GameController.instance.playersEnabled[totalScoreRanks[topScorerCount]].score == topTotalScore)
        {
            topScorerCount++;
        }
        // The int form of Random.Range excludes its upper bound, so with 2 tied leaders this picks
        // rank 0 or 1.
        int topIndex = totalScoreRanks[Random.Range(0, topScorerCount)];

        PlayerObj winner = GameController.instance.playersEnabled[topIndex];

        // A trophy is awarded only when the winner was drawn from a tie.
        if(topScorerCount > 1)
            winner.AwardTrophy(Constants.Trophies.CTRRules);
        return winner;
    }
}
