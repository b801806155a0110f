/*
 * Aims the gun along its facing, which is backwards for rear guns, by sphere-casting for other
 * vehicles. It sends Start on first sighting, Continued while an enemy stays in view, and End once
 * it is lost, checking once per frame until the pickup is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PAIGun : IPickupAI
{
    public bool isFrontGun = false;
    public bool isFiring = false;

    public float attackVolumeRadius = 3f;
    public float attackVolumeLength = 100f;

    RaycastHit[] raycastHits = new RaycastHit[50];

    public PAIGun(IPickup pickup, bool frontFacing) : base(pickup)
    {
        isFrontGun = frontFacing;
    }

    public override IEnumerator Update()
    {
        while (pickup != null)
        {
            // While idle, each check has about a 0.1% chance of giving up the gun.
            if (!isFiring && Random.value < 0.001f)
            {
                pickup.Dequip();
                continue;
            }

            // A rear gun casts along the negative forward vector.
            var ray = new Ray(pickup.transform.position, ((isFrontGun == true) ? 1 : -1) * pickup.transform.forward);

            bool enemyFound = false;
            // The cast hits only the vehicle-body layer and fills the fixed 50-slot buffer. Hits
            // beyond 50 are dropped, and the buffer is reused each frame without allocating.
            int collidersFound = Physics.SphereCastNonAlloc(ray, attackVolumeRadius, raycastHits, attackVolumeLength, 1 << (int)Constants.PhysicsLayers.VehicleBody);
            for (int i = 0; i < collidersFound; ++i)
            {
                // Colliders whose bounds contain the ray origin are skipped, such as a body the
                // cast starts inside.
                if (raycastHits[i].collider.bounds.Contains(ray.origin))
                {
                    continue;
                }
                var hitVehicle = raycastHits[i].collider.GetComponentInParent<VehicleController>();
                if (hitVehicle != null)
                {
                    // The shooter's own vehicle never counts as an enemy.
                    if (hitVehicle != pickup.owner)
                    {
                        enemyFound = true;
                        Debug.DrawLine(ray.origin, hitVehicle.transform.position, Color.blue, Time.fixedDeltaTime);
                        break;
                    }
                }
            }

            if (enemyFound)
            {
                Debug.DrawRay(ray.origin, ray.direction * 10, Color.green, Time.fixedDeltaTime);

                // isFiring tracks whether a Start has been sent, so that Continued and End follow
                // only after it.
                if (!isFiring)
                {
                    if (pickup != null)
                    {
                        pickup.Use(IPickup.UseState.Start);
                    }

                    isFiring = true;
                }
                else
                {
                    if (pickup != null)
                    {
                        pickup.Use(IPickup.UseState.Continued);
                    }
                }
            }
            else
            {
                Debug.DrawRay(ray.origin, ray.direction * 10, Color.red, Time.fixedDeltaTime);

                if (isFiring)
                {
                    if (pickup != null)
                    {
                        pickup.Use(IPickup.UseState.End);
                    }

                    isFiring = false;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        Debug.Log("PICKUP DIED");
    }
}
