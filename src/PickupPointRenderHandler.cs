
/*
 * On start it looks up its parent pickup point and every child renderer, then logs a deprecation
 * error. It does nothing per frame.
 */
using UnityEngine;

public class PickupPointRenderHandler : MonoBehaviour
{
    public PickupPoint pickup;
    public Renderer[] renderers;

    public bool active = false;

    void Start()
    {
        pickup = GetComponentInParent<PickupPoint>();
        renderers = GetComponentsInChildren<Renderer>();

        Debug.LogError("Depreciated Behaviour. All handled within PickupPoint.");
    }

    void Update()
    {
       
    }
}
