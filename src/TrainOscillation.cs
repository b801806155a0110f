/*
 * Moves its object back and forth along a fixed vector around its starting position as a sine
 * wave.
 */
using UnityEngine;

public class TrainOscillation : MonoBehaviour
{
    public float     speed = 1f;
    public Vector3   directionAndMagnitude = Vector3.zero;
    public float     startTimeOffsetPercentage;
    Vector3          originalPosition;

    float time;

    void Start()
    {
        originalPosition = transform.position;
    }

    void Update()
    {
        time += Time.deltaTime;
        // An offset percentage of 0.25 shifts the wave by a quarter cycle.
        transform.position = originalPosition + directionAndMagnitude*Mathf.Sin(speed*time + startTimeOffsetPercentage*2*Mathf.PI);
    }
}
