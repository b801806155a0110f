/*
 * Computes steering and throttle for an AI-driven car from the level manager's AI rail. Each
 * GetCarControls call takes the rail point nearest the player and the point 20 nodes further on.
 * It turns the gap between them into a target heading and compares that with the car's forward
 * heading. Steering is proportional to the heading error and reaches full lock at 20 degrees.
 * Throttle eases from 1 to 0.75 as the error grows from 5 to 10 degrees, and stays at zero until
 * the round has run longer than a delay that OnRoundStart rerolls.
 */
#pragma warning disable CS0618
using UnityEngine;
using UnityEngine.Events;
#pragma warning restore CS0618
using UnityEngine.Serialization;

[System.Obsolete("This has been replaced with VehicleInputAI")]
public class BallControlledByAI
{
    /// <summary>
    /// GetCarControls fills acc and steering and leaves useItem at false.
    /// </summary>
    [System.Serializable]
    public struct AICarControls
    {
        public float acc;
        public float steering;
        public bool useItem;
    }

    private PlayerObj player;
    private TypedGameModifierRow<PlayerModifierAIFriend> aiRow;

    private float lastGotPowerup = 0f;
    private bool hadPowerupLastFrame = false;

    private float lastIdleSteerTimeChose = 0f;
    private float chosenIdleSteerTime = 0f;
    private float chosenIdleSteerAmount = 0f;

    private float chosenTimeToUseNextPowerup = float.MaxValue;

    /// <summary>
    /// Stays at 1 second until OnRoundStart first picks a new value.
    /// </summary>
    public float chosenRoundStartDelay = 1f;
    private float minStartDelay = 0.3f;
    private float maxStartDelay = 1f;

    public BallControlledByAI(PlayerObj player)
    {
        this.player = player;
        aiRow = new TypedGameModifierRow<PlayerModifierAIFriend>(player);
    }

    public void OnRoundStart()
    {
        // Uniform pick between 0.3 and 1 seconds.
        chosenRoundStartDelay = UnityEngine.Random.Range(minStartDelay, maxStartDelay);
    }

    public AICarControls GetCarControls()
    {
        // Debug lines are drawn only for player number 2.
        bool debug = (player.playerNumber == 2);

        //tunables:
        int nodesToCheckAhead = 20;

        float maxSteerAngle = 20f;
        float minSteerDelay = 5f;
        float maxSteerDelay = 10f;

        float idleAcc = 0.75f;

        // Starts with acc and steering at 0 and useItem false.
        AICarControls controls = default;
        Rail rail = GameEventSingleton<LevelManager>.instance.aiRail;

        int nearestRailIndex = rail.WrapListIndex(player.nearestRailIndex);
        int otherRailIndex = rail.WrapListIndex(player.nearestRailIndex + nodesToCheckAhead);
        Vector3 pointOnRail = rail.GetRailPoint(nearestRailIndex);
        Vector3 otherPointOnRail = rail.GetRailPoint(otherRailIndex);

        Vector3 deltaRailPoint = otherPointOnRail - pointOnRail;

        // Heading of the look-ahead vector in the XZ plane, measured from +X toward +Z, in the
        // range -180 to 180 degrees.
        float targetAngle = Mathf.Atan2(deltaRailPoint.z, deltaRailPoint.x) * Mathf.Rad2Deg;

        VehicleController vehicleController = player.vehicleController;

        if(debug)
        {
            // Draws the first half of the look-ahead red and the second half green, each for one
            // frame.
            Debug.DrawLine(pointOnRail, pointOnRail + (otherPointOnRail - pointOnRail) / 2f, Color.red, Time.deltaTime);
            Debug.DrawLine(pointOnRail + (otherPointOnRail - pointOnRail) / 2f, otherPointOnRail, Color.green, Time.deltaTime);
        }

        Vector3 forward = vehicleController.transform.forward;
        float start = Mathf.Atan2(forward.z, forward.x) * Mathf.Rad2Deg;

        // Adding 360 to both angles keeps their difference the same, so DeltaAngle below still
        // returns the shortest signed turn.
        if(targetAngle < 0f)
        {
            targetAngle += 360f;
            start += 360f;
        }
        if(start < 0f)
        {
            targetAngle += 360f;
            start += 360f;
        }

        float diff = Mathf.DeltaAngle(start, targetAngle);

        if(diff < 0f)
        {
            // The sign is flipped relative to the difference. A difference of -10 gives
            // InverseLerp(0, -20, -10) = 0.5. A difference beyond ±20 degrees clamps to full lock.
            controls.steering = Mathf.InverseLerp(0f, -maxSteerAngle, diff);
        }
        else if(diff > 0f)
        {
            // A difference of 10 gives -0.5, and a difference of 20 or more gives -1.
            controls.steering = -Mathf.InverseLerp(0f, maxSteerAngle, diff);
        }
        else
        {
            controls.steering = 0f;
        }

        float delta = Mathf.Abs(diff);

        // Example: an error of 7.5 degrees gives 0.5 and acc 0.875. An error of 5 or less keeps
        // acc at 1, and 10 or more gives 0.75.
        float lerp = Mathf.InverseLerp(minSteerDelay, maxSteerDelay, delta);

        controls.acc = Mathf.Lerp(1f, idleAcc, lerp);

        // Keeps the car still at the start of the round until the chosen delay has passed.
        if(player.stats.roundTime < chosenRoundStartDelay)
        {
            controls.acc = 0f;
        }

        return controls;
    }
}
