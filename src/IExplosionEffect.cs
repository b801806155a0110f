using UnityEngine;

/// <summary>
/// Perform an action after an explosion
/// </summary>
public class IExplosionEffect : MonoBehaviour
{
    /// <summary>
    /// Configure explosion effects
    /// </summary>
    public virtual void ConfigureEffect(Explosion exposion) { }

}

/// <summary>
/// This has no explosion-specific behaviour. It only plays a sound once on Start at volume 0.5 and
/// pitch 1.
/// </summary>
public class DeathExplosion : IExplosionEffect
{
    public AudioClip soundToPlay;

    public override void ConfigureEffect(Explosion exposion)
    {

    }

    void Start()
    {
        // AudioManager.instance must exist when this spawns.
        AudioManager.instance.PlayOneShot(soundToPlay, 0.5f, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
