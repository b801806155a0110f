
using UnityEngine;

/// <summary>
/// Consumable pickup whose uses are clamped to the range 0 to maxUses, with the icon alpha matching
/// the fraction left.
/// </summary>
public abstract class IPickupConsumed : IPickup
{
    [SerializeField, Readonly, Tooltip("How many uses are remaining on this pickup. Used for debugging.")] private int usesRemaining;

    [Tooltip("Number of uses this consumable pickup has.")] public int maxUses = 3;

    [Tooltip("Automatically dequip if we have 0 uses")] public bool autoDequip = true;

    protected virtual void Start()
    {
        ResetUses();
    }

    /// <summary>
    /// Reset all this pickups uses to the max and clear anything left.
    /// </summary>
    public void ResetUses()
    {
        usesRemaining = maxUses;
    }

    /// <summary>
    /// Decrement the remaining uses on this pickup. Can have any value within the range of [0, Max, uses].
    /// </summary>
    public bool DecrementUse()
    {
        return DecrementUse(1);
    }

    /// <summary>
    /// Decrement the uses by a value.
    /// </summary>
    /// <param name="count"></param>
    public bool DecrementUse(int count)
    {
        // Abs keeps a negative count from adding uses.
        count = Mathf.Abs(count);
        return SetUses(usesRemaining - count);
    }

    /// <summary>
    /// Increment the remaining uses of this pickup
    /// </summary>
    public void IncrementUse()
    {
        IncrementUse(1);
    }

    /// <summary>
    /// Increment the uses by a value.
    /// </summary>
    /// <param name="count"></param>
    public void IncrementUse(int count)
    {
        count = Mathf.Abs(count);
        SetUses(usesRemaining + count);
    }

    /// <summary>
    /// Set the remaining uses of this pickup
    /// </summary>
    /// <param name="count"></param>
    public bool SetUses(int count)
    {
        // Overflowing or negative input is clamped; with maxUses 3, setting 5 stores 3.
        count = Mathf.Clamp(count, 0, maxUses);
        usesRemaining = count;

        // With maxUses 0 this divides zero by zero.
        SetIconAlpha((float)usesRemaining / (float)maxUses);

        //Zero's at less or equal.
        if (usesRemaining <= 0)
        {
            //Dequip if we're set to.
            if (autoDequip)
            {
                Dequip();
            }

            return true;
        }

        return false;
    }

    public int GetRemainingUses()
    {
        return usesRemaining;
    }
}
