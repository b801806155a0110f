/*
 * Registers the object with the Cleaner singleton on Start and, if timed destruction is on,
 * schedules DestroySelf after the chosen lifetime. DestroySelf records the start time and position
 * and prepares the Cleaner's global clean effect; from then on Update runs that effect until the
 * object is destroyed, and OnDestroy unregisters it.
 */
using UnityEngine;

public class Clean : MonoBehaviour
{
   /* type of cleanup */
   [Tooltip("If enabled, the object will only last a little while before being destroyed.")]
   public bool enableTimedDestruction;

   private Vector3 _originalScale, _originalPosition;

   /* time before cleanup */
   public float lifetimeOverride = -1f;
   private float _effectStartTime = -1f, _effectDuration = 1f;


   private void Start ()
   {
        // A failed registration is only logged; the object still runs normally.
        if ( !GameEventSingleton<Cleaner>.instance.Register( gameObject ) ) {
            Debug.LogError( "Object already registered to be removed! ", this );
        }

        if ( enableTimedDestruction ) {
            // The override wins only when it is at least 0 and shorter than the Cleaner's
            // objectLifetime: with objectLifetime 10, an override of 3 gives 3 s, while 15 or the
            // default -1 give 10 s.
            Invoke( "DestroySelf", ( lifetimeOverride >= 0.0f && lifetimeOverride < GameEventSingleton<Cleaner>.instance.objectLifetime ) ? lifetimeOverride : GameEventSingleton<Cleaner>.instance.objectLifetime );
        }
   }

   private void DestroySelf() {
      
      _effectStartTime = Time.time;
      _originalPosition = transform.position;
      _originalScale = transform.localScale;

      /* remove object */
      if ( GameEventSingleton<Cleaner>.available )
      {
            switch ( GameEventSingleton<Cleaner>.instance.cleanEffect ) {
                case CleanEffect.FallThroughGround:
                    SetLayerRecursively( gameObject.transform, (int)Constants.PhysicsLayers.IgnoreGround );
                    break;
                case CleanEffect.Shrink:
                    ShrinkDestroy shrink = gameObject.AddComponent<ShrinkDestroy>();
                    shrink.duration = _effectDuration;

                    break;
            }
        }
   }

    void SetLayerRecursively( Transform parent, int layer ) {

        parent.gameObject.layer = layer;

        foreach( Transform kid in parent )
        {
            SetLayerRecursively( kid, layer );
        }
    }

   private void Update ()
   {
        // Before DestroySelf runs, the start time is -1, so the effect has not begun.
        if ( _effectStartTime <= 0 ) {
            return;
        }

        float time = Time.time - _effectStartTime;
        // With the 1 s duration, t is seconds since DestroySelf, so 100 means 100 s.
        float t = time / _effectDuration;

        switch ( GameEventSingleton<Cleaner>.instance.cleanEffect ) {
            case CleanEffect.Explode:
                ExplosionUtil.Explode(transform.position, GameEventSingleton<Cleaner>.instance.effectExplosion, null, null, null, DamageSource.Explosion);
                Destroy( gameObject);
                break;

            case CleanEffect.FallThroughGround:
                // Destroyed once it drops 50 units below where it started or after 100 s.
                if( transform.position.y < _originalPosition.y - 50.0f || t >= 100.0f ) {
                    Destroy( gameObject );
                }
                break;

            case CleanEffect.Shrink:
                break;

            case CleanEffect.Vanish:
            default:
                Destroy( gameObject );
                break;
        }
   }

   private void OnDestroy()
   {
      if ( GameEventSingleton<Cleaner>.available ) {
         GameEventSingleton<Cleaner>.instance.Unregister( gameObject );
      }
   }
}
