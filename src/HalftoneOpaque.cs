/*
 * Declares the settings for a halftone pass that runs before the built-in stack and is drawn by
 * HalfToneOpaqueRenderer. The settings are a pattern texture plus its midpoint, scale and number
 * of steps, within the ranges shown.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Rendering;

[Serializable]
[PostProcess(typeof(HalfToneOpaqueRenderer), PostProcessEvent.BeforeStack, "Custom/LWtest/Haltone Opaque", true)]
public sealed class HalfToneOpaque : PostProcessEffectSettings
{
    [Range(-2f, 2f), Tooltip("Pattern Midpoint")]
    public FloatParameter midpoint = new FloatParameter { value = 0f };

    [Tooltip("Pattern Scale"), Range(0.001f, .1f)]
    public FloatParameter scale = new FloatParameter { value = 0.025f };

    [Range(1f, 10f), Tooltip("Steps")]
    public IntParameter steps = new IntParameter { value = 4 };

	public TextureParameter pattern = new TextureParameter { value = null };
}
