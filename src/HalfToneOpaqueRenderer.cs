using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Draws the halftone pattern over the opaque image, with the settings of HalfToneOpaque.
/// </summary>
public sealed class HalfToneOpaqueRenderer : PostProcessEffectRenderer<HalfToneOpaque>
{
	public override void Render(PostProcessRenderContext context)
	{
		// Shader.Find returns null unless this hidden shader is included in the build.
		var sheet = context.propertySheets.Get(Shader.Find("Hidden/Custom/LWtest/HalfToneOpaque"));
		sheet.properties.SetFloat("_Midpoint", settings.midpoint.value);
		sheet.properties.SetFloat("_Scale", settings.scale.value);
		sheet.properties.SetFloat("_Steps", settings.steps.value);
		if (settings.pattern.value != null)
		{
			sheet.properties.SetTexture("_Pattern", settings.pattern.value);
		}
		RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, sheet);
	}
}
