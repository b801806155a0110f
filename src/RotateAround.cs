/*
 * Orbits the object around the pivot's position about the world up axis at m_DegreePerSecond,
 * independent of frame rate.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour
{

    public Transform m_RotationPivot;
    public float m_DegreePerSecond;
    // Update is called once per frame
    void Update()
    {
        float angle = m_DegreePerSecond * Time.deltaTime;
        transform.RotateAround(m_RotationPivot.transform.position, Vector3.up, angle);
    }

}
