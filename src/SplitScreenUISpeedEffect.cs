/*
 * Each frame, maps the player vehicle's speed to this element's Y and Z rotation and X scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplitScreenUISpeedEffect : MonoBehaviour
{

    public PlayerObj player;
    public float minSpeed;

    private float speed;
    private float normSpeed;
    public float maxSpeed = 100;

    public float minYRot;
    public float maxYRot;

    public float minZRot;
    public float maxZRot;

    public float minXScale;
    public float maxXScale;

    // Update is called once per frame
    void Update()
    {
        speed = player.vehicleController.CurrentSpeed;
        // InverseLerp clamps to 0..1. With minSpeed 0 and maxSpeed 100, a speed of 50 gives 0.5;
        // speeds beyond either end hold the end values.
        normSpeed = Mathf.InverseLerp(minSpeed, maxSpeed, speed);

        float yRot = Mathf.Lerp(minYRot, maxYRot, normSpeed);
        float zRot = Mathf.Lerp(minZRot, maxZRot, normSpeed);

        // The current X Euler angle is kept; only Y and Z follow speed.
        transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, yRot, zRot));

        float xScale = Mathf.Lerp(minXScale, maxXScale, normSpeed);

        var caca = transform.localScale;
        caca.x = xScale;
        transform.localScale = caca;
    }
}
