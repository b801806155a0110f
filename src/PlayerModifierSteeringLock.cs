/*
 * Holds a steering-lock mode choice with no behaviour of its own.
 */
using UnityEngine;

public class PlayerModifierSteeringLock : GameModifier
{
    public enum SteeringLock { Off, OnWithStraight, OnNoStraight }
    public SteeringLock steeringLock;
}
