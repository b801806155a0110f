/*
 * Averages a texture's color from about ten evenly spaced pixels, ignoring alpha and returning an
 * opaque color.
 */
using UnityEngine;

public static class ColorTools
{
    public static Color GetAdverageColor(this Texture2D texture)
    {
        Color32[] texColors = texture.GetPixels32();
        long total_red = 0, total_green = 0, total_blue = 0;
        int count = 0;

        // Example: 4096 pixels give a step of 409, sampling indices 0 to 4090, eleven pixels.
        int sampleSize = Mathf.Max(1, texColors.Length / 10);
        for (int i = 0; i < texColors.Length; i += sampleSize)
        {
            total_red += texColors[i].r;
            total_green += texColors[i].g;
            total_blue += texColors[i].b;
            count++;
        }
        int red = (int)(total_red / count);
        int green = (int)(total_green / count);
        int blue = (int)(total_blue / count);
        return new Color32((byte)red, (byte)green, (byte)blue, 255);
    }
}
