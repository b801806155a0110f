/*
 * Serializable pairing of a preset wrapper and a modifier wrapper that exposes the modifier held
 * by the modifier wrapper.
 */
using UnityEngine;


[System.Serializable]
public class ModifierWrapperStandalone {

    public GamePreset.CategoryPresetSetting.PresetWrapper presetWrapper;
    public CategoryPreset.Setting.ModifierWrapper modifierWrapper;

    /// <summary>
    /// Returns null when no modifier wrapper is assigned instead of throwing.
    /// </summary>
    public GameModifier modifier{
        get{ return modifierWrapper != null ? modifierWrapper.modifier : null; }
    }
}
