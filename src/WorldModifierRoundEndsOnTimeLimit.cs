/*
 * Starts a countdown of countdownLength to the round end once less than that much remains of
 * timeLimit, measured from the round's start time. FixedUpdateWorkAround runs the check during the
 * Round state, and OnRoundStart re-arms it.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class WorldModifierRoundEndsOnTimeLimit : WorldModifierRoundEndsBase
{
    public int timeLimit;
    int lastCount;
    bool startedCountdown;
    float countdownLength = 10;

    public override void OnRoundStart(PlayerObj ball)
    {
        base.OnRoundStart(null);
        lastCount = (int)countdownLength + 1;
        startedCountdown = false;
    }

    public void FixedUpdateWorkAround(PlayerObj ball = null) {
        if (GameController.instance.state != GameController.State.Round) { return; }
        float timeToGo = TimeToGo();
        // With timeLimit 90 and a round that starts at 5, the countdown starts once the clock
        // passes 85. A timeLimit under 10 starts it on the first Round step, and the countdown
        // still lasts 10.
        if (timeToGo < countdownLength && !startedCountdown) {
            RoundEnder.Instance.CountdownToRoundEndIn((int)countdownLength);
            startedCountdown = true;
        }

    }

    float TimeToGo() {
        // This becomes negative once the limit has passed.
        return GameController.instance.roundStartTime + timeLimit - Globals.adjustedTimeSinceLevelLoad;
    }

    public void Debug() {
    }

    public override void ApplyValue(float value)
    {
        timeLimit = (int)value;
    }

    public override float GetValue(){
        return timeLimit;
    }

    public override bool IsIncludedInSlider()
    {
        return true;
    }
}
