/*
 * Moves the object along a sine wave: out to start and back, then out to stop and back.
 */
using UnityEngine;
using System;

public class Oscilate : MonoBehaviour
{

    public float speed = 0.1f;
    public Vector2 start;
    public Vector2 stop;

    private float elapsed = 0;
    private Vector3 startPosition;
    private float time;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        elapsed += speed * Time.deltaTime;

        float sin = Mathf.Sin(elapsed);

        // Lerp works in 2D, so z becomes 0.
        transform.position = Vector2.Lerp(startPosition, sin > 0 ? start : stop, Math.Abs(sin)); ;
    }

}
