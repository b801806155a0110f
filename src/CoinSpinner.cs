/*
 * Spins its object about the vertical axis at speed degrees per second from a random starting
 * angle, and on start fetches its parent pickup point and renderer, then logs a deprecation error.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine; [System.Obsolete] public class CoinSpinner: MonoBehaviour
{
    public PickupPoint pickup;
    public Renderer renderer;

    public bool active = false;
    public float speed = 180f;

    void Start()
    {   
        pickup = GetComponentInParent<PickupPoint>();
        renderer = GetComponent<Renderer>();

        transform.Rotate(Vector3.up * Random.Range(0, 180));

        Debug.LogError("Depreciated Behaviour. All handled within PickupPoint.");
    }

    void Update()
    {
        transform.Rotate(Vector3.up*speed*Time.deltaTime);
    }
}
