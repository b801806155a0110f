using UnityEngine;

/// <summary>
/// Shrinks the arena wall inward at a fixed rate while a round is running, and restores the start
/// radius at each round start.
/// </summary>
public class CircleChasingWallShrink : IListenToMainGameEvents
{
    public GameObject colliderObject;
    Vector3 originalScale;
    public ParticleSystem[] particleSystems;

    public float startRadius = 50;
    /// <summary>
    /// Only the value passed to SetRadius matters; Awake overwrites this default with startRadius.
    /// </summary>
    float currRadius = 50;
    public float shrinkDistancePerSecond = 1;

    private void Awake()
    {
        SetRadius(startRadius);
    }

    public override void OnRoundStart()
    {
        ClearCurrentParticles();
        SetRadius(startRadius);
    }

    private void FixedUpdate()
    {
        //Can only advance circle if the game is running.
        if (GameController.instance.state == GameController.State.Round)
        {
            //The world wall is moving inward this frame.
            float distToMove = shrinkDistancePerSecond * Time.fixedDeltaTime;

            // Nothing clamps the radius, so it keeps falling past zero while the round lasts.
            SetRadius(currRadius - distToMove);
        }
    }

    /// <summary>
    /// Particle shape radius is in world units, while the collider scale is a diameter because the
    /// cylinder mesh has radius 0.5; for example r = 20 gives scale 40 on x and z.
    /// </summary>
    void SetRadius(float r)
    {
        currRadius = r;

        //Apply the radius to the boundary particles.
        foreach (var p in particleSystems)
        {
            // The shape module is a struct handle, so writes through this copy still reach the
            // particle system.
            var main = p.shape;
            main.radius = r;
        }

        //Resize main hitbox.
        colliderObject.transform.localScale = new Vector3(r * 2, colliderObject.transform.localScale.y, r * 2);
    }

    void ClearCurrentParticles()
    {
        foreach (var p in particleSystems)
        {
            p.Clear();
        }
    }
}
