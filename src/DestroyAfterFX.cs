/*
 * Destroys the object after the first ParticleSystem found on it or its children has run its
 * duration, or failing that after 1.5 times its TrailRenderer's time (a 2 s trail gives 3 s); with
 * neither, it stays.
 */
using UnityEngine;

public class DestroyAfterFX : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        ParticleSystem ps = GetComponentInChildren<ParticleSystem>();

        if (ps)
        {
            var main = ps.main;
            DestroyInTime(main.duration);
        }
        else
        {
            TrailRenderer tr = GetComponentInChildren<TrailRenderer>();
            if (tr)
            {
                DestroyInTime(tr.time * 1.5f);
            }
        }

    }

    void DestroyInTime(float time)
    {
        Destroy(gameObject, time);
    }
}
