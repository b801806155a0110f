/*
 * Demonstrates an EffectStack. Each frame it reads the collapsed speed stack as a multiplier on a
 * base spin, and it moves the object back and forth along z without using the stack.
 */
using UnityEngine;

[RequireComponent(typeof(EffectStack))]
public class StackExamplePlayer : MonoBehaviour
{
    [Tooltip("Current reference to the effect stack")]
    public EffectStack stack;

    [Tooltip("Base speed of rotation")]
    public float rotationSpeed = 180;
    public float movementSpeed = 1;
    public float movementDistance = 5;

    private void Start()
    {
        stack = GetComponent<EffectStack>();
    }

    void Update()
    {
        float speed = 1f;

        //Collapse it
        speed = stack.speed.Collapse();

        //Implicit conversion to float also collapses
        speed = stack.speed;

        // A collapsed speed of 0.5 halves a 180 degree per second spin to 90.
        transform.Rotate(Vector3.up * rotationSpeed * speed * Time.deltaTime);


        float movement = Mathf.Sin(Time.time * movementSpeed) * movementDistance;
        transform.position = new Vector3(transform.position.x, transform.position.y, movement);
    }
}
