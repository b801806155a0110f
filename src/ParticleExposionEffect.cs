/*
 * Explosion visual that plays a sound on Start, fades its light toward zero each frame and
 * destroys itself later.
 */
using UnityEngine;

public class ParticleExposionEffect : IExplosionEffect 
{
    public ParticleSystem particles;
    public Light pointLight;
    public AudioClip soundToPlay;

    void Start() => AudioManager.instance.PlayOneShot(soundToPlay, 0.5f, AudioUtils.RandomExplosionPitch());

    void Update(){
        if (pointLight)
            pointLight.intensity = Mathf.Lerp(pointLight.intensity, 0, Time.deltaTime *  particles.main.duration);
    }

    public override void ConfigureEffect(Explosion exposion)
    {
        // The object lives for twice the particle system's main duration.
        Invoke("DestroyEffect", particles.main.duration * 2);
    }

    private void DestroyEffect(){
        Destroy(gameObject);
    }
}
