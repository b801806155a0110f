/*
 * Holds a Both, Left or Right direction choice with no behaviour of its own.
 */
using UnityEngine;

public class PlayerModifierSteeringDirection : GameModifier
{
    public enum Direction { Both, Left, Right }
    public Direction direction;
}
