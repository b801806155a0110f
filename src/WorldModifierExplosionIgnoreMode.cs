/*
 * At round start, overrides the owner ignore mode used by ExplosionUtil with this modifier's
 * flags.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierExplosionIgnoreMode : GameModifier
{
    [EnumFlag]
    [Tooltip("Applied to the explosion util, it will override any settings that get passed to it.")]
    public IgnoreMode ownerIgnoreMode;
    [Tooltip("Ignores the explosion trigger on mines and rockets")]
    public bool ignoreTrigger;

    public override void OnRoundStart(PlayerObj player = null)
    {
        ExplosionUtil.instance.ignoreOwnerOverride = ownerIgnoreMode;
    }
}
