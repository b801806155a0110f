
/*
 * Holds a single damage value, 5 by default, for whatever reads this component.
 */
using UnityEngine;

public class MachineGunAmmo : MonoBehaviour
{
    public float damage = 5;
}
