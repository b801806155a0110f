/*
 * Holds a front, rear or all steering choice with no behaviour of its own.
 */
using UnityEngine;

public class PlayerModifierSteeringType : GameModifier
{
    public enum SteeringType { Front, Rear, All }
    public SteeringType steeringType;
}
