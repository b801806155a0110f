/*
 * Ends rounds, either at once or after a spoken-out seconds countdown with beeps, and counts the
 * rounds of the current match. OnMatchStart resets roundNumber, and OnRoundStartFudge raises it
 * unless the round was cancelled. Each ending coroutine captures roundNumber and calls
 * GameController.instance.EndRound only if it has not changed, so a coroutine left over from an
 * earlier round does nothing. Update fades the countdown text. When Globals.endRoundIfOnlyAILeft
 * is set, it starts a five-second countdown once no human player is alive or respawning.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

class RoundEnder : IListenToMainGameEvents
{
	public static RoundEnder Instance;
    public Text countdownText;
    [HideInInspector]
    public int roundNumber = 0; //How many rounds the current match has gone

    private bool countdownActive = false;
    public int countdownSeconds;
    public LocalizedTerm secondsLeftNonPlural;
    public LocalizedTerm secondsLeft;

    private float startFadeTime;
    float fadeOutSpeed = 4;
    float delay = 0.75f;

	void Awake()
	{
		Instance = this;
	}


    public override void OnMatchStart()
    {
        base.OnMatchStart();
        roundNumber = 0;
    }

    public void OnRoundStartFudge()
    {
		if (!GameController.instance.roundWasCancelled)
		{
			++roundNumber;
		}
        // Clearing this lets a new countdown start in the new round.
        countdownActive = false;
    }

    public void EndRound()
    {
		if (Online.isOnline) {
			MyNetworkManager.instance.EndRound();
		}
		StartCoroutine(EndRoundInCoroutine(0));
    }

	IEnumerator EndRoundInCoroutine(int seconds)
	{
		int currentRound = roundNumber;
		// With 0 seconds there is no wait, and the round check still runs.
		if (seconds > 0) yield return new WaitForAdjustedSeconds(seconds);

		if (roundNumber == currentRound) {
			yield return GameController.instance.EndRound();
		}
	}

    public void CountdownToRoundEndIn(int seconds)
    {
        // While a countdown runs, later calls can only shorten it: running at 8, a call with 5
        // drops it to 5, and a call with 10 is ignored.
        if (!countdownActive)
        {
            countdownActive = true;
            StartCoroutine(CountdownToRoundEndInCoroutine(seconds));
        }
        else if (seconds < countdownSeconds)
        {
            countdownSeconds = seconds;
        }
    }
    IEnumerator CountdownToRoundEndInCoroutine(int seconds)
    {
		int currentRound = roundNumber;

		countdownSeconds = seconds;
		while (countdownSeconds > 0)
		{
            // The singular term is used only when one second is left.
            countdownText.text = !Globals.showSecondsLeftOnCountdown ? string.Empty : (countdownSeconds == 1 ? string.Format(secondsLeftNonPlural, countdownSeconds) : string.Format(secondsLeft, countdownSeconds));
            countdownText.color = Color.white;
            startFadeTime = Time.realtimeSinceStartup;

            // From 3 down, the second and third arguments rise as the count falls: 0.7 and 1.0 at
            // 3, 0.9 and 1.2 at 1.
            if (countdownSeconds > 3)
                AudioManager.instance.PlayEndBeep(false, 0.5f);
            else
                AudioManager.instance.PlayEndBeep(false, 1.0f - countdownSeconds / 10f, 1.3f - (countdownSeconds / 10f));

            yield return new WaitForAdjustedSeconds(1);

			//if round ended manually, then end the coroutine
			if(GameController.instance.state != GameController.State.Round) {
				yield break;
			}

			countdownSeconds--;
		}

        AudioManager.instance.PlayEndBeep(true);
        // Skips ending if a new round began during the countdown.
        if (roundNumber == currentRound)
        {
            yield return GameController.instance.EndRound();
        }
    }

    void Update()
    {
        // 0.75 s after the last tick, alpha falls by 4 per unscaled second, so full white fades
        // out in about 0.25 s whatever the time scale.
        if (GameController.instance.state != GameController.State.RoundIntro && Time.realtimeSinceStartup - startFadeTime > delay)
        {
            Color color = countdownText.color;
            color.a -= Time.unscaledDeltaTime * fadeOutSpeed;
            countdownText.color = color;
        }

		if( Globals.endRoundIfOnlyAILeft && GameController.instance.state == GameController.State.Round) {
			bool onlyAIs = true;
			for( int i = 0; i  < GameController.instance.playerObjs.Length; ++i) {
				PlayerObj playerObj = GameController.instance.playerObjs[i];
                if (playerObj.isAliveOrRespawning && playerObj.playerIsHuman)
                {
                    onlyAIs = false;
                    break;
				}
			}

			if( onlyAIs) {
				// This runs every frame while only AIs remain, but calling again with 5 neither
				// restarts nor lengthens the countdown.
				CountdownToRoundEndIn( 5);
			}

		}
    }
}
