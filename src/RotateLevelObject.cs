/*
 * Spins its object every frame about the given axis, optionally with a speed and sign randomized
 * once at Start.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class RotateLevelObject : MonoBehaviour
{
    public float     speed = 1f;
    public Vector3   direction = Vector3.zero;
    public bool      randomDirection = false;
    public float     randomSpeedMinimumPercent = 1f;

    void Start()
    {
        // With minimum 0.5 and speed 2, speed becomes a random value from 1 to 2.
        if(randomSpeedMinimumPercent < 1f)
            speed = UnityEngine.Random.Range(speed*randomSpeedMinimumPercent, speed);
        if(randomDirection)
            speed = UnityEngine.Random.value < 0.5f ? speed : -speed;
    }

    void Update()
    {
        transform.Rotate(speed*direction);
    }
}
