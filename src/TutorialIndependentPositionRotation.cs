/*
 * On Start, records its local offset and parent PlayerObj, then detaches itself from the parent.
 */
using UnityEngine;

public class TutorialIndependentPositionRotation : MonoBehaviour
{
    Vector3 offset;
    PlayerObj ball;
void Start()
    {
        offset = transform.localPosition;
        ball = transform.parent.GetComponent<PlayerObj>();

        transform.parent = null;
    }
}
