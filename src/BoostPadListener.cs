/*
 * Each physics step, this checks whether the grounded vehicle is over a track area-of-effect
 * surface and keeps at most one matching pad effect applied on the vehicle's EffectStack, removing
 * every other pad's effect. Leaving the ground, a downward ray that hits nothing, or the start or
 * end of a round clears all pad effects. Each PadTag holds the Stackable it added, so it removes
 * exactly what it applied. A Score pad also awards one point on entry and then one per interval
 * while the stack's score channel is nonzero.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(VehicleController))]
[RequireComponent(typeof(EffectStack))]
public class BoostPadListener : IListenToMainGameEvents
{
    [Tooltip("The current effect stack we will be applying the effects too.")]
    [Readonly][SerializeField] EffectStack stack;

    [Tooltip("The vehicle that must be on the ground")]
    [Readonly][SerializeField] VehicleController vehicle;

    [Tooltip("Collection of tags that the pads can use")]
    public PadTag[] tags;

    /// <summary>
    /// Set to the tag of the pad last applied, and emptied whenever any pad's removal actually
    /// succeeds.
    /// </summary>
    [SerializeField][Readonly] string activeTag = string.Empty;


    #region Bonus points

    public bool pointsOn = false;
    private static CarCanvas.Action pd;
    
    /// <summary>
    /// Seconds between repeated bonus points while the score effect stays active.
    /// </summary>
    public float durationBetweenBonusPoints = 0.333f;
    /// <summary>
    /// Starts at MaxValue so the periodic check in CheckAwardBonusPoint cannot award anything
    /// before the first AwardBonusPoint schedules a real time.
    /// </summary>
    public float timeOfNextBonusPoint = float.MaxValue;

    #endregion

    private void Awake()
    {
        stack = GetComponent<EffectStack>();
        vehicle = GetComponent<VehicleController>();
    }

    private void FixedUpdate()
    {
        bool wasNotVoid = CheckEffects();
        CheckAwardBonusPoint();
    }

    public override void OnRoundStart()
    {
        base.OnRoundStart();
        ClearEffects();
    }

    public override void OnRoundEnd()
    {
        base.OnRoundEnd();
        ClearEffects();
    }

    public bool CheckEffects()
    {
        // Pads only act on a grounded vehicle, so becoming airborne drops every pad effect at
        // once.
        if (!vehicle.isGrounded)
        {
            ClearEffects();
            return false;
        }
        
        // A mask with a single bit set, so the ray only sees colliders on the area-of-effect
        // layer.
        int layerMask = 1 << (int)Constants.PhysicsLayers.TrackAreaOfEffect;

        //cast a ray down to see if we're touching a relevant plane
        RaycastHit hit;
        // The ray starts one unit above the vehicle, so a surface at the vehicle's own height is
        // still hit, and it has no length limit downward.
        if (!Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, Mathf.Infinity, layerMask))
        {
            ClearEffects();
            return false;
        }
        
        bool didHit = false;
        for (int i = 0; i < tags.Length; i++)
        {
            // The first tag in array order that matches the hit collider wins. Every other tag,
            // including a later duplicate of the same tag string, goes through ClearEffect.
            if (!didHit && hit.collider.CompareTag(tags[i].tag))
            {
                SetEffect(tags[i]);
                didHit = true;
            }
            else
            {
                ClearEffect(tags[i]);
            }
        }

        return didHit;
    }

    public void ClearEffects()
    {
        for (int i = 0; i < tags.Length; i++)
        {
            ClearEffect(tags[i]);
        }
    }
    
    public bool ClearEffect(PadTag tag)
    {
        // pointsOn is reset even if this pad's effect was never applied, so the next Score pad
        // entry awards an immediate point again.
        if (tag.effect == EffectStackType.Score)
        {
            pointsOn = false;
        }
        
        if (tag.AttemptRemoveEffect(stack))
        {
            activeTag = string.Empty;
            return true;
        }
       
        return false;
    }

    public void SetEffect(PadTag tag)
    {
        // An immediate point is given only on the transition into a Score pad; later calls in the
        // same stay skip it because pointsOn is already true.
        if (tag.effect == EffectStackType.Score && !pointsOn)
        {
            pointsOn = true;
            AwardBonusPoint();
        }
        
        // Called every step while on the pad, but AttemptApplyEffect returns early once applied,
        // so the effect is not stacked repeatedly.
        tag.AttemptApplyEffect(stack);
        activeTag = tag.tag;
    }

    private void AwardBonusPoint()
    {
        vehicle.player.statistics.padPoints += 1;
        vehicle.player.DoActionOnCarCanvas(c =>
        {
            c.DisplayPoints(1);
        });
        // For example, an award at Time.time 1.0 schedules the next one for after 1.333.
        timeOfNextBonusPoint = Time.time + durationBetweenBonusPoints;
    }

    private void CheckAwardBonusPoint()
    {
        // The periodic award depends on the whole score stacker collapsing to nonzero, not on
        // pointsOn, so any score source on the stack keeps it going.
        float scoreEffect = stack.score.Collapse();
        if (scoreEffect == 0f)
        {
            return;
        }
        
        // A strict comparison, so a point is given on the first physics step after the scheduled
        // time.
        if (Time.time > timeOfNextBonusPoint)
        {
            AwardBonusPoint();
        }
    }

    /// <summary>
    /// A serializable pad entry that pairs a Unity tag with an effect type and amount, and records
    /// the Stackable it added so it can remove it later.
    /// </summary>
    [System.Serializable]
    public class PadTag
    {
        [Tooltip("The Unity Tag of this effect")]
        public string tag;
        
        [Tooltip("The effect stack type to apply")]
        public EffectStackType effect;

        [Tooltip("The amount to apply")]
        public float value;
        
        [SerializeField] private bool _applied;
        [SerializeField] private Stackable stackable;

        public bool isApplied => _applied;

        public Stackable AttemptApplyEffect(EffectStack stack)
        {
            // Already applied, so it returns the existing stackable; this makes repeated calls
            // while on the pad harmless.
            if (isApplied)
            {
                return stackable;
            }
            
            Stacker stacker = stack.GetStacker(effect);
            if (stacker == null)
            {
                Debug.LogError("Attempted to get a stacker to a null effect");
                // If the stacker is missing, _applied stays false and the next call tries again.
                return null;
            }
            
            stackable = stacker.Add(value, tag, -1);
            _applied = true;

            return stackable;
        }
        
        public bool AttemptRemoveEffect(EffectStack stack)
        {
            if (!isApplied)
            {
                return false;
            }
            
            Stacker stacker = stack.GetStacker(effect);
            if (stacker == null)
            {
                Debug.LogError("Attempted to get a stacker to a null effect");
                return false;
            }

            // The stored stackable and the flag are cleared even when Remove reports failure, so
            // the entry never tries to remove the same stackable twice.
            bool result = stacker.Remove(stackable);
            stackable = null;
            _applied = false;
            return result;
        }
    }
}
