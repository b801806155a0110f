/*
 * Drives a full-screen post-processing pass that runs after the built-in stack. AsciiArt holds the
 * parameters, and AsciiArtRenderer feeds per-player data from the game controller into the
 * shader's property sheet each frame before a single blit. Up to four players are handled: they
 * are numbered 1 to 4 in shader property names and 0 to 3 in the renderer's arrays. Without a
 * controller or player list, only the texture and centred positions are sent.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Rendering;

[Serializable]
[PostProcess(typeof(AsciiArtRenderer), PostProcessEvent.AfterStack, "PartyCrashers/AsciiArt", true)]
public sealed class AsciiArt : PostProcessEffectSettings
{

    [Range(0f, 1f), Tooltip("Grayscale effect intensity.")]
    public FloatParameter blend = new FloatParameter { value = 0.5f };

    public Vector2Parameter car1Position = new Vector2Parameter { value = new Vector2(0.5f, 0.5f) };
    public Vector2Parameter car2Position = new Vector2Parameter { value = new Vector2(0.5f, 0.5f) };
    public Vector2Parameter car3Position = new Vector2Parameter { value = new Vector2(0.5f, 0.5f) };
    public Vector2Parameter car4Position = new Vector2Parameter { value = new Vector2(0.5f, 0.5f) };

    public FloatParameter car1Circle = new FloatParameter { value = 0f };
    public FloatParameter car2Circle = new FloatParameter { value = 0f };
    public FloatParameter car3Circle = new FloatParameter { value = 0f };
    public FloatParameter car4Circle = new FloatParameter { value = 0f };

    public FloatParameter car1CircleStrength = new FloatParameter { value = 0f };
    public FloatParameter car2CircleStrength = new FloatParameter { value = 0f };
    public FloatParameter car3CircleStrength = new FloatParameter { value = 0f };
    public FloatParameter car4CircleStrength = new FloatParameter { value = 0f };

    public TextureParameter asciiTex = new TextureParameter { value = null };

    public FloatParameter chromaticAberration1 = new FloatParameter { value = 0f };
    public FloatParameter chromaticAberration2 = new FloatParameter { value = 0f };
    public FloatParameter chromaticAberration3 = new FloatParameter { value = 0f };
    public FloatParameter chromaticAberration4 = new FloatParameter { value = 0f };

    public FloatParameter glitch1 = new FloatParameter { value = 0f };
    public FloatParameter glitch2 = new FloatParameter { value = 0f };
    public FloatParameter glitch3 = new FloatParameter { value = 0f };
    public FloatParameter glitch4 = new FloatParameter { value = 0f };
}

public sealed class AsciiArtRenderer : PostProcessEffectRenderer<AsciiArt>
{
    /// <summary>
    /// The loops stop at the length of this array, so at most four players are written, and index i
    /// in every name array refers to the same player.
    /// </summary>
    string[] vectorStrings = new string[] { "_Car1Pos", "_Car2Pos", "_Car3Pos", "_Car4Pos" };
    string[] circleStrings = new string[] { "_Car1Circle", "_Car2Circle", "_Car3Circle", "_Car4Circle" };
    string[] circleStrengthStrings = new string[] { "_Car1CircleStrength", "_Car2CircleStrength", "_Car3CircleStrength", "_Car4CircleStrength" };
    string[] chromaStrengthStrings = new string[] { "_ChromaticAberration1", "_ChromaticAberration2", "_ChromaticAberration3", "_ChromaticAberration4" };
    string[] glitchStrengthStrings = new string[] { "_Glitch1", "_Glitch2", "_Glitch3", "_Glitch4" };

    public override void Render(PostProcessRenderContext context)
    {
        var sheet = context.propertySheets.Get(Shader.Find("Hidden/PartyCrashers/AsciiArt"));
        sheet.properties.SetTexture("_AsciiTex", settings.asciiTex);

        if (GameController.instance != null && GameController.instance.playersEnabled != null)
        {
            // Set when at least one player's flashTime is above zero. It must be known before the
            // second loop, because it decides whether other cars' circles are cleared.
            bool hasJammers = false;

            // Find if any car is Jammering
            for (int i = 0; i < GameController.instance.playersEnabled.Length && i < vectorStrings.Length; i++)
            {
                VehicleController c = GameController.instance.playersEnabled[i].vehicleController;

                if (c.flashTime > 0)
                {
                    hasJammers = true;
                }
            }

            for (int i = 0; i < GameController.instance.playersEnabled.Length && i < vectorStrings.Length; i++)
            {
                VehicleController c = GameController.instance.playersEnabled[i].vehicleController;
                Camera cam = context.camera;

                // This is the viewport height fraction times 40, so a full-height camera gets 40
                // character rows and a half-height split-screen camera gets 20.
                sheet.properties.SetFloat("_CharactersPerScreenHeight", context.camera.rect.height * 40);
                sheet.properties.SetFloat("_AspectRatio", context.camera.aspect);

                Vector2 screenSpace = cam.WorldToScreenPoint(c.transform.position);
                float dot = Vector3.Dot((c.transform.position - cam.transform.position).normalized, cam.transform.forward.normalized);

                // WorldToScreenPoint returns whole-screen pixels, and these steps make the
                // position relative to this camera's rect. For example, with the rect at (960,0)
                // sized 960x540, a car at pixel (1440,270) becomes (480,270) and then (0.5,0.5).
                screenSpace -= cam.pixelRect.position;

                screenSpace.x /= cam.pixelWidth;
                screenSpace.y /= cam.pixelHeight;

                sheet.properties.SetVector(vectorStrings[i], screenSpace);

                // One minus the curve at flashTime/5, enlarged for smaller viewports. A curve
                // value of 0.25 gives 0.75, and a camera whose smaller rect side is 0.5 turns that
                // into 1.5.
                float strengthBasedOnDistance = 1f -c.flashCurve.Evaluate(c.flashTime / 5f);
                strengthBasedOnDistance /= Mathf.Min(context.camera.rect.width, context.camera.rect.height);

                // Cleared for cars behind the camera (negative dot with its forward), since
                // WorldToScreenPoint still yields an x,y for them. Also cleared, while any car has
                // a positive flashTime, for cars whose flashTime is below zero. A flashTime of
                // exactly zero is not cleared.
                if ((hasJammers && c.flashTime < 0f) || dot < 0)
                {
                    strengthBasedOnDistance = 0;
                }

                sheet.properties.SetFloat(circleStrings[i], strengthBasedOnDistance);
                // Unlike the value above, this divides flashTime by
                // PickupFlash.MAX_JAMMER_DURATION rather than by 5.
                sheet.properties.SetFloat(circleStrengthStrings[i], c.flashCurve.Evaluate(c.flashTime / PickupFlash.MAX_JAMMER_DURATION));

                sheet.properties.SetFloat(chromaStrengthStrings[i], c.damageEffectStrength);

                // Deathline distance is mapped onto 0..1 over 40 units and inverted. A distance of
                // 10 gives 0.75, 40 or more gives 0, and zero or less gives 1.
                sheet.properties.SetFloat(glitchStrengthStrings[i], 1f - Mathf.Clamp01((c).DistanceInFrontOfDeathline() / 40f));
            }
        }
        else
        {
            // Without player data, only positions are reset here; circle, chroma and glitch values
            // are not written.
            for (int i = 0; i < vectorStrings.Length; i++)
            {
                sheet.properties.SetVector(vectorStrings[i], new Vector2(0.5f, 0.5f));
            }
        }
        RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, sheet);
    }
}
