/*
 * Provides static IMGUI helpers for translucent boxes, plain and outlined labels, layout-reserved
 * drawing, rect scaling, conversion from screen to viewport space, and formatting of stats
 * numbers. Both DrawBox overloads restore GUI.color afterwards. The text helpers leave GUI.color
 * at their last colour and overwrite the style's fontSize, so later drawing in the same pass
 * inherits both.
 */
using UnityEngine;

public static class UIHelpers {

    #region Drawing
    public static void DrawBox(Rect rect, float visiblePercent = 1f)
    {
        Color prev = GUI.color;
        // Black at alpha 166/255, about 0.65, scaled by visiblePercent; 0.5 gives about 0.33.
        GUI.color = new Color(0f, 0f, 0f, (166 / 255f) * visiblePercent);
        GUI.Box(rect, string.Empty);
        GUI.color = prev;
    }

    public static void DrawBox(Rect rect, Color c)
    {
        Color prev = GUI.color;
        GUI.color = c;
        GUI.Box(rect, string.Empty);
        GUI.color = prev;
    }

    public static void DrawText(Rect rect, string text, GUIStyle style, int fontSize, float alpha)
    {
        GUI.color = new Color(1f, 1f, 1f, alpha);
        style.fontSize = fontSize;
        GUI.Label(rect, text, style);
    }

    public static void DrawOutlinedText(Rect rect, string text, GUIStyle style, int fontSize, float alpha)
    {
        style.fontSize = fontSize;

        GUI.color = new Color(0f, 0f, 0f, alpha);
        // The offsets accumulate to down, up, right and left by one pixel for four black copies,
        // and the final step returns to the original spot for the white text.
        rect.position += new Vector2(0, 1);
        GUI.Label(rect, text, style);
        rect.position += new Vector2(0, -2);
        GUI.Label(rect, text, style);
        rect.position += new Vector2(1, 1);
        GUI.Label(rect, text, style);
        rect.position += new Vector2(-2, 0);
        GUI.Label(rect, text, style);

        GUI.color = new Color(1f, 1f, 1f, alpha);
        rect.position += new Vector2(1, 0);
        GUI.Label(rect, text, style);
    }

    public static void DrawOutlinedTextLayout(string text, GUIStyle style, float alpha)
    {
        var rect = GUILayoutUtility.GetRect(new GUIContent(text), style);
        DrawOutlinedText(rect, text, style, style.fontSize, alpha);
    }
    #endregion

    #region Positioning
    public static void ScaleRectAroundCentre(ref Rect rect, float scale)
    {
        // Shifts by half the size lost so the centre stays put, e.g. width 100 at scale 0.5 moves
        // x by 25 and becomes 50 wide.
        rect.x += rect.width * (1f - scale) * 0.5f;
        rect.y += rect.height * (1f - scale) * 0.5f;
        rect.width *= scale;
        rect.height *= scale;
    }

    public static Rect ScreenToViewportRect(Rect r)
    {
        // Flips the y axis from a top-left origin to a bottom-left one. On a 1000-pixel-high
        // screen a rect at y 100 with height 200 gives 1 - 300/1000 = 0.7.
        return new Rect(r.x / Screen.width, 1f - r.yMax / Screen.height, r.width / Screen.width, r.height / Screen.height);
    }
    #endregion

    #region Statistics
    public static string FormatStatsNumber(int number)
    {
        // Zero shows as "--"; other values get culture-specific thousands grouping with no
        // decimals.
        return number != 0 ? number.ToString("N0") : "--";
    }

    public static string FormatStatsNumber(float number)
    {
        // The cast truncates toward zero, so 0.9 becomes 0 and shows as "--".
        return FormatStatsNumber((int)number);
    }
    #endregion

    #region Misc
    public static void DrawTextureLayout(Texture texture, float size)
    {
        // Reserves a square of the given size in the current layout and stretches the texture to
        // fill it.
        GUI.DrawTexture(GUILayoutUtility.GetRect(size, size), texture);
    }
    #endregion
}
