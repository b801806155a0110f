/*
 * Extends a rocket so that each physics step it turns toward a target player by at most
 * steerAmount degrees. The target can be picked once at start, on every update while flying, or
 * set from outside. FindTarget picks the nearest living player, other than the excluded one, that
 * is within range and inside a flat angle cone around the forward direction.
 */
using UnityEngine;

public class HomingRocketController : RocketController
{
    public PlayerObj target;

    public float maxDetectDistance = 100;
    public float maxDetectAngle = 20;

    public bool checksForTargetOnStart = false;
    public bool checksForTargetsWhileFlying = false;

    public float steerAmount = 10;

    public AnimationCurve curve;

    private float startTime;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // With no target, the rocket flies only as the base class moves it.
        if (target == null) return;

        if (Bouncy)
        {
            Debug.LogError("Bouncy don't got targets");
        }

#pragma warning disable CS0618 // Type or member is obsolete
        Quaternion lookRot = Quaternion.LookRotation(target.transform.position - transform.position);
        // RotateTowards caps the turn per FixedUpdate. With steerAmount 10 and a 0.02 s fixed
        // step, the rocket turns at most 500 degrees per second.
        transform.rotation = Quaternion.RotateTowards(transform.rotation,lookRot,steerAmount);
#pragma warning restore CS0618 // Type or member is obsolete
    }

    protected override void OnStart()
    {
        base.OnStart();

        if (checksForTargetOnStart)
        {
            CheckForNewTarget();
        }

        startTime = Time.time;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (checksForTargetsWhileFlying)
        {
            CheckForNewTarget();
        }
    }

    private void CheckForNewTarget()
    {
        // A search that finds nobody sets target to null, so homing pauses until a later search
        // finds someone.
        target = FindTarget(_owner.player, transform.position, transform.forward, maxDetectAngle, maxDetectDistance);
    }

    public static PlayerObj FindTarget(PlayerObj owner, float maxDetectAngle = 20f, float maxDetectDistance = 100.0f)
    {
        // Searches from the owner's own position and facing.
        return FindTarget(owner, owner.transform.position, owner.transform.forward, maxDetectAngle, maxDetectDistance);
    }

    public static PlayerObj FindTarget(PlayerObj exclude, Vector3 startPosition, Vector3 forwardVector, float maxDetectAngle, float maxDetectDistance)
    {
        PlayerObj hit = null;
        float distance = float.MaxValue;

        for (int i = 0; i < GameController.instance.playersEnabled.Length; i++)
        {
            PlayerObj player = GameController.instance.playersEnabled[i];

            if (player.isAlive && player != exclude)
            {
                float dist = (player.transform.position - startPosition).magnitude;
                bool condition = true;

                {
                    Vector3 direction = player.transform.position - startPosition;

                    // Angles are measured in the x-z plane only, so height differences are ignored
                    // by the cone test.
                    float deltaAngleFlat = Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg;
                    Vector3 otherDir = forwardVector;
                    float otherAngle = Mathf.Atan2(otherDir.z, otherDir.x) * Mathf.Rad2Deg;
                    float tolerance = maxDetectAngle;

                    // The second test handles wrap-around at ±180 degrees. With forward at 170 and
                    // the target at -175, the difference is 345, which is above 360 - 20, so the
                    // target counts as inside a 20-degree tolerance.
                    condition = Mathf.Abs(otherAngle - deltaAngleFlat) < tolerance || Mathf.Abs(otherAngle - deltaAngleFlat) > 360.0f - tolerance;
                }

                // Keeping the smallest distance seen so far makes the result the nearest
                // qualifying player, or null if no player qualifies.
                if (dist < maxDetectDistance && dist < distance)
                {
                    if (condition)
                    {
                        hit = player;
                        distance = dist;
                    }

                }
            }
        }

        return hit;
    }
}
