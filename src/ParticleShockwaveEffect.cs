/*
 * Shockwave visual sized to the explosion, laid flat and destroyed after a fixed time.
 */
using UnityEngine;

public class ParticleShockwaveEffect : IExplosionEffect
{
    public float duration = 4;
    public float scale = 1 / 8f;

    public override void ConfigureEffect(Explosion explosion)
    {
        // Scale follows the diameter: with the default 1/8 and a radius of 4, the scale is 1/8 × 8
        // = 1.
        transform.localScale = Vector3.one * scale * (explosion.radius * 2);
        transform.rotation = Quaternion.Euler(-90, 0, 0);
        Invoke("DestroyEffect", duration);
    }

    private void DestroyEffect()
    {
        Destroy(gameObject);
    }
}
