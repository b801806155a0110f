/*
 * Pairs a pickup with the game-modifier rows that decide, per player index, whether and how often
 * it can be handed out. The likelihood row is found lazily by locating the scene object of the
 * pickup's likelihood type and is then cached; the override row is built on first use. IsAvailable
 * asks whether any player could get the pickup, while GetLikelihood, IsSetToOnly and IsSetToOff
 * answer for one player.
 */
using System;
using UnityEngine;

[Serializable]
public class PickupRarity
{
    public IPickup pickup;
    GameModifierRow _likelihoodRow;
    TypedGameModifierRow<PlayerModifierPowerupOverride> _overrideRow;

    public GameModifierRow likelihoodRow
    {
        get
        {
            // A null lookup result is not cached, so a failed lookup is retried and logs again on
            // each access.
            if (_likelihoodRow == null)
            {
                _likelihoodRow = GetLikelihoodRow(pickup);
            }
            return _likelihoodRow;
        }
    }
    TypedGameModifierRow<PlayerModifierPowerupOverride> overrideRow
    {
        get
        {
            if (_overrideRow == null)
            {
                _overrideRow = new TypedGameModifierRow<PlayerModifierPowerupOverride>(0);
            }
            return _overrideRow;
        }
    }

    public bool IsAvailable()
    {
        var row = likelihoodRow;
        if (row == null)
            return false;
        var modifiers = row.selected;

        if (modifiers == null)
            return false;

        for (int i = 0; i < modifiers.Length; i++)
        {
            // Any entry set to Only, or any positive likelihood fraction, makes the pickup
            // available; entries of other types are skipped.
            if (modifiers[i] is PlayerModifierPowerupLikelhoodOnly)
            {
                return true;
            }
            var likelihoodMod = modifiers[i] as PlayerModifierPowerupLikelihood;
            if (likelihoodMod == null) continue;
            if (likelihoodMod.likelihoodFraction > 0) return true;
        }

        return false;
    }

    public float GetLikelihood(int player)
    {
        // Only and Off entries both answer 0 here, before the entry is read as a likelihood
        // fraction.
        if (IsSetToOnly(player))
            return 0f;
        if (IsSetToOff(player))
            return 0f;

        var modifiers = likelihoodRow.selected;
        return ((PlayerModifierPowerupLikelihood)modifiers[player]).likelihoodFraction;
    }
    public bool IsSetToOnly(int player)
    {
        // A Pickup Override entry makes its pickup the only one, whatever the likelihood rows say.
        PlayerModifierPowerupLikelihood forced = overrideRow.GetSelectedForPlayer(player).powerup;
        // With an override set, this pickup is Only exactly when the override points at its own
        // row, and every other pickup reports false.
        if (forced != null)
            return forced.row == likelihoodRow;
        if (likelihoodRow == null)
            return false;
        var modifiers = likelihoodRow.selected;
        return modifiers[player] is PlayerModifierPowerupLikelhoodOnly;
    }
    public bool IsSetToOff(int player)
    {
        // With no likelihood row the pickup counts as off for every player.
        if (likelihoodRow == null)
            return true;
        var modifiers = likelihoodRow.selected;
        return modifiers[player] is PlayerModifierPowerupLikelhoodOff;
    }
    GameModifierRow GetLikelihoodRow(IPickup pickup)
    {
        if (pickup == null)
        {
            Debug.LogError("Cannot get likelihood row as the pickup is null!");
            return null;
        }
        var type = pickup.GetLikelihoodType();
        // The type must derive from PlayerModifierPowerupLikelihood so the found object can supply
        // its row.
        if (!typeof(PlayerModifierPowerupLikelihood).IsAssignableFrom(type))
        {
            Debug.LogError("Cannot get likelihood row for " + pickup.displayName + " as it is not assignable from PlayerModifierPowerupLikelihood!");
            return null;
        }

        // Takes the first active object of that type in the loaded scenes; its row becomes the
        // cached likelihood row.
        var result = UnityEngine.Object.FindObjectOfType(type) as PlayerModifierPowerupLikelihood;
        if (result == null)
        {
            Debug.LogError("Cannot get likelihood row for " + pickup.displayName + " as it failed to case to a PlayerModifierPowerupLikelihood object!");
            return null;
        }

        return result.row;
    }
}
