/*
 * At start, colours the ParticleSystem on this same object with the assigned vehicle's player
 * colour, as start colour, as colour over lifetime, or both, chosen by the two flags.
 */
using UnityEngine;

public class ApplyParticleColour : MonoBehaviour
{
    public bool velocityColour;
    public bool startColour;
    public VehicleController vehicle;

    // Use this for initialization
    void Start()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        if (ps != null)
        {
            if (startColour)
            {
                // Module structs write through to the particle system, so assigning on this local
                // copy takes effect.
                ParticleSystem.MainModule main = ps.main;
                main.startColor = vehicle.player.Color;
            }

            if (velocityColour)
            {
                ParticleSystem.ColorOverLifetimeModule overlife = ps.colorOverLifetime;
                overlife.enabled = true;
                overlife.color = vehicle.player.Color;
            }
        }
        else
        {
            Debug.Log( transform.gameObject.name + " doesn't have a ParticleSystem component." );
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
