/*
 * Gives this object a random angle about Z, then turns every listed transform at one random speed
 * per instance, in degrees per second.
 */
using UnityEngine;

public class RotateRandomRange : MonoBehaviour
{
    public Transform[] ts;
    public float speedMin = 0;
    public float speedMax = 0;

    float speed;

    void Awake()
    {
        //Randomise
        transform.Rotate(Vector3.forward, UnityEngine.Random.Range(0, 360));

        // With both limits left at 0, the speed is 0 and nothing turns.
        speed = UnityEngine.Random.Range(speedMin, speedMax);
    }

    void Update()
    {
        foreach (var t in ts)
            t.Rotate(Vector3.forward, Time.deltaTime * speed);
    }
}
