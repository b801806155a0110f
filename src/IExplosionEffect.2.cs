using UnityEngine;

/// <summary>
/// Base class for explosion effects.
/// </summary>
public abstract class IExplosionEffect : MonoBehaviour {
	/// <summary>
	/// Called by Explode once, right after instantiation at the origin, with the finished
	/// Explosion.
	/// </summary>
	public abstract void ConfigureEffect(Explosion exposion);
}
