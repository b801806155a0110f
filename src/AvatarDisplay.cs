using InControl;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up avatar panel whose alpha follows alphaCurve over unscaled time, held visible while the
/// game is paused, a pop is requested or a timed pop runs.
/// </summary>
[Obsolete("Old avatar pop when using controllers. Made obsolete by both player customisation and the new user system.")]
public class AvatarDisplay : IListenToMainGameEvents
{
    public CanvasGroup gfx;
    public AnimationCurve alphaCurve;
    private float time;
    public GameObject matchPointStar;
    public GameObject[] thingsToTurnOffOnMatchPoint;
    private MatchBallColourUI[] colouredUIComponents;
    private bool previousHumanSetting;
    public bool isPlayerJoinCanvas;
    public bool inAction;
    private PlayerObj ball;
    private bool triggerPop;
    private int popRequestCount;
    public float scale = 1f;

    private void Start()
    {
        colouredUIComponents = GetComponentsInChildren<MatchBallColourUI>();
    }

    public override void OnRoundStart()
    {
        base.OnRoundStart();
    }

    private void Update()
    {
        // The join canvas runs the curve three times faster: one real second advances time by 3.
        time += Time.unscaledDeltaTime * ((!isPlayerJoinCanvas) ? 1f : 3f);
        if (isPlayerJoinCanvas && !inAction)
        {
            time = 0f;
        }
        // While a pop holds, time stays within 0 to 0.5. Past 2 it restarts at 0, so a panel that
        // had faded out comes back in.
        if (GameController.instance.state == GameController.State.PauseMenu || UserRequestPop() || triggerPop)
        {
            if (time > 2f)
            {
                time = 0f;
            }
            if (time > 0.5f)
            {
                time = 0.5f;
            }
        }
        // scale stretches the curve. With scale 2, time 1 reads the curve at 0.5.
        gfx.alpha = alphaCurve.Evaluate(time / scale);
        if (ball != null)
        {
            previousHumanSetting = ball.playerIsHuman;
        }
    }

    public void SetBall(PlayerObj ball)
    {
        this.ball = ball;
        for (int i = 0; i < colouredUIComponents.Length; i++)
        {
            colouredUIComponents[i].ball = ball;
            colouredUIComponents[i].ForceUpdate();
        }
    }

    public void Pop()
    {
    }

    /// <summary>
    /// Each call bumps popRequestCount, so only the most recent call clears triggerPop. An overlapping call
    /// extends the pop rather than being cut short by an earlier one.
    /// </summary>
    private IEnumerator PopFor(float seconds = 1f)
    {
        triggerPop = true;
        popRequestCount++;
        int requestWhenEntered = popRequestCount;
        yield return new WaitForSeconds(seconds);
        if (requestWhenEntered == popRequestCount)
        {
            triggerPop = false;
        }
        yield break;
    }

    /// <summary>
    /// A pop is requested only on the join canvas, while in action, with a ball and a device, and
    /// while Select is held.
    /// </summary>
    private bool UserRequestPop()
    {
        if (!isPlayerJoinCanvas)
        {
            return false;
        }
        if (!inAction)
        {
            return false;
        }
        if (ball == null)
        {
            return false;
        }
        if (ball.Device == null)
        {
            return false;
        }
        return ball.Device.bindingsMenu.Select;
    }
}
