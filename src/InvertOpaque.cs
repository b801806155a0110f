/*
 * Defines an invert pass that runs before transparent objects are drawn. Its renderer blits the
 * source through the hidden InvertOpaque shader into the destination, setting no sheet properties.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Rendering;

[Serializable]
[PostProcess(typeof(InvertOpaqueRenderer), PostProcessEvent.BeforeTransparent, "Custom/LWtest/Invert Opaque", true)]
public sealed class InvertOpaque : PostProcessEffectSettings
{
	public BoolParameter enable = new BoolParameter();
}

public sealed class InvertOpaqueRenderer : PostProcessEffectRenderer<InvertOpaque>
{
	public override void Render(PostProcessRenderContext context) {
		var sheet = context.propertySheets.Get(Shader.Find("Hidden/Custom/LWtest/InvertOpaque"));
		RuntimeUtilities.BlitFullscreenTriangle (context.command, context.source, context.destination, sheet);
	}
}
