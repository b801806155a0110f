/*
 * Spins a wheel mesh to match the parent rigidbody's speed, with the circumference taken from the
 * parent collider's bounds width.
 */
using UnityEngine;

public class RotateWithParentVelocity : MonoBehaviour
{
    Rigidbody parentRigidbody;
    Collider wheelBounds;


    void Start()
    {
        parentRigidbody = GetComponentInParent<Rigidbody>();
        wheelBounds = GetComponentInParent<Collider>();
    }

    void Update()
    {
        var circumference = wheelBounds.bounds.size.x * Mathf.PI;
        var speed = parentRigidbody.velocity.magnitude;


        var dot = Vector3.Dot(parentRigidbody.transform.forward, parentRigidbody.velocity);

        // Forward motion is made negative so the wheel rolls the right way around Vector3.left;
        // reversing turns it the other way.
        if (dot >= 0) speed = -speed;


        //convert speed to wheel turns per second
        var distance = speed * Time.deltaTime;
        // Example: width 1 gives a circumference of about 3.14; at 10 m/s and a 0.02 s frame,
        // distance 0.2 gives 0.064, turned into about 11.5° by the 360/2 factor.
        var wheelRevolution = distance / circumference;

        //avoid division by zero errors
        if (float.IsInfinity(wheelRevolution) || float.IsNaN(wheelRevolution)) wheelRevolution = 0;

        //apply these
        transform.Rotate(Vector3.left * wheelRevolution * 360 / 2);
    }

    void OnDrawGizmosSelected()
    {
        // In the editor the collider may not be cached yet, so it is fetched here and drawn from
        // the next call onward.
        if (!wheelBounds)
        {
            wheelBounds = GetComponentInParent<Collider>();
            return;
        }

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(wheelBounds.bounds.center, wheelBounds.bounds.size);
    }
}
