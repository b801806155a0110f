/*
 * Spline walking modes: play once, loop, or ping-pong back and forth.
 */
using UnityEngine;

public enum SplineWalkerMode
{
    Once,
    Loop,
    PingPong
}
