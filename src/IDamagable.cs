using UnityEngine;

/// <summary>
/// A common interface for objects that can take damage that results in a decrement to the object's health property
/// </summary>
public interface IDamagable
{

    void Damage(float amount, DamageSource source, PlayerObj owner=null);

    /// <summary>
    /// Kill can be called with no arguments, in which case source defaults to Unknown.
    /// </summary>
    void Kill(DamageSource source = DamageSource.Unknown, PlayerObj owner = null);
}
