/*
 * Holds per-damage-type multipliers, where 0 blocks and 1 passes the full amount, and scales
 * incoming damage by the one matching its type.
 */
using UnityEngine;


[System.Serializable]
public class DamageResistances
{
    /// <summary>
    /// Each field is the multiplier GetResistence returns for its type, with its allowed floor
    /// marked as 0.
    /// </summary>
    [Minimum( 0 ), Tooltip( "Damage caused by projectiles such as bullets (including raycast bullets). 0 is no damage and 1 is full damage.")]
    public float projectile = 1.0f;

    [Minimum( 0 ), Tooltip( "Damage caused by electricity, such as tesla coils. 0 is no damage and 1 is full damage." )]
    public float electric = 1.0f;

    [Minimum( 0 ), Tooltip( "Damage caused by energy, such as lasers. 0 is no damage and 1 is full damage." )]
    public float energy = 1.0f;

    [Minimum( 0 ), Tooltip( "Damage caused by fire, such as flame throwers. 0 is no damage and 1 is full damage." )]
    public float fire = 1.0f;

    [Minimum( 0 ), Tooltip( "Damage caused by explosions. 0 is no damage and 1 is full damage." )]
    public float explosive = 1.0f;

    [Minimum( 0 ), Tooltip( "Damage caused by collisions. 0 is no damage and 1 is full damage." )]
    public float collision = 1.0f;

    [Minimum( 0 ), Tooltip( "Damage caused by the enviroment, such as boulders. 0 is no damage and 1 is full damage." )]
    public float enviromental = 1.0f;

    /// <summary>
    /// Maps each type to its field; Raw always gets 1 regardless of the fields.
    /// </summary>
    public float GetResistence( DamageType type ) {

        switch( type ) {
            // Any type without its own case logs a warning and passes full damage.
            default:
                Debug.LogWarning( "TODO: Calculate damage resistences for " + type.ToString() + " damage" );
                return 1.0f;

            case DamageType.Raw:
                return 1.0f;

            case DamageType.Projectile:
                return projectile;

            case DamageType.Electric:
                return electric;

            case DamageType.Energy:
                return energy;

            case DamageType.Fire:
                return fire;

            case DamageType.Explosive:
                return explosive;

            case DamageType.Collision:
                return collision;
            
            case DamageType.Enviromental:
                return enviromental;
        }
    }

    public float GetDamage(float damage, DamageType type)
    {
        // Damage times the multiplier: 20 fire damage with fire 0.5 gives 10; values above 1
        // amplify, as only a minimum of 0 is marked.
        float result = damage * GetResistence(type);

        return result;
    }
}
