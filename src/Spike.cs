/*
 * Moves a spike through a repeating cycle of warn, attack and reset phases, each ending at
 * timeOfStateEnd. Every frame it works out the fraction of the current phase still left and runs
 * it through that phase's curve. It then either scales the warning effect or moves the spike along
 * local Y. Start gives the first warning a random length, so spikes created together do not stay
 * in step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Spike : MonoBehaviour
{
    public Transform spike;
    public Transform warningEffect;
    public AnimationCurve warningEffectCurve;
    public AnimationCurve attackCurve;
    public AnimationCurve resetCurve;

    public float warningDuration = 2f;
    public float attackDuration = 0.1f;
    public float resetDuration = 2f;

    enum State { Warn, Attack, Reset };
    State state;
    float timeOfStateEnd;

    void Start()
    {
        state = State.Warn;
        timeOfStateEnd = Time.time + UnityEngine.Random.Range(0, warningDuration);
    }

    void Update()
    {
        float stateDur = 1f;
        switch (state)
        {
            case State.Warn:
                stateDur = warningDuration;
                break;
            case State.Attack:
                stateDur = attackDuration;
                break;
            case State.Reset:
                stateDur = resetDuration;
                break;
        }

        // remaining falls from 1 to 0 over a phase: with a 2 s warning and 0.5 s left it is 0.25.
        // The clamp also covers Start's random first warning, which begins below 1.
        float remaining = Mathf.Clamp01((timeOfStateEnd - Time.time) / stateDur);
        float amount = 1f;
        switch (state)
        {
            case State.Warn:
                // The warning effect grows to 5 times the curve value on X and Z, while Y stays at
                // 2.
                amount = 5f * warningEffectCurve.Evaluate(remaining);
                warningEffect.localScale = new Vector3(amount, 2f, amount);
                break;
            case State.Attack:
                // The curve value is scaled by -3, so a curve value of 1 puts the spike 3 units
                // below its origin.
                amount = -3f * attackCurve.Evaluate(remaining);
                spike.localPosition = new Vector3(0f, amount, 0f);
                break;
            case State.Reset:
                amount = -3f * resetCurve.Evaluate(remaining);
                spike.localPosition = new Vector3(0f, amount, 0f);
                break;
        }

        // A phase change resets the end time to the full duration of the next phase.
        if (Time.time > timeOfStateEnd)
        {
            switch (state)
            {
                case State.Warn:
                    state = State.Attack;
                    timeOfStateEnd = Time.time + attackDuration;
                    break;
                case State.Attack:
                    state = State.Reset;
                    timeOfStateEnd = Time.time + resetDuration;
                    break;
                case State.Reset:
                    state = State.Warn;
                    timeOfStateEnd = Time.time + warningDuration;
                    break;
            }
        }
    }
}
