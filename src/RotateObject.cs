/*
 * Spins the object each frame by speed × direction degrees per second, optionally only while
 * GameController is in the Round state.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{

    public float speed = 1;
    public Vector3 direction = Vector3.zero;

    public bool onlyPlayInRound = true;

    void Update()
    {
        if (onlyPlayInRound){
            if (GameController.instance.state != GameController.State.Round)
                return;
        }

        transform.Rotate(speed * direction * Time.deltaTime);
    } 
}
