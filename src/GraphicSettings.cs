using System;
using System.Collections.Generic;

public class GraphicSettings
{
    public static bool ScreenSpaceReflections
    {
        get
        {
            // Any stored value other than exactly "On" reads as off.
            return UnitySingleton<Settings>.instance.GetString(Setting.ScreenSpaceReflection, cache: true) == "On";
        }
        set
        {
            UnitySingleton<Settings>.instance.Set(Setting.ScreenSpaceReflection, (!value) ? "Off" : "On");
        }
    }

    public static BloomLevel Bloom
    {
        get
        {
            string value = UnitySingleton<Settings>.instance.GetString(Setting.Bloom, true);
            return GetBloom(value);
        }
        set
        {
            UnitySingleton<Settings>.instance.Set(Setting.Bloom, GetBloomName(value));
        }
    }

    public static BloomLevel GetBloom(string value)
    {
        // Parsing ignores case and throws on a name that is not a BloomLevel member.
        return (BloomLevel)Enum.Parse(typeof(BloomLevel), value, true);
    }

    public static string GetBloomName(BloomLevel level)
    {
        return Enum.GetName(typeof(BloomLevel), level);
    }

    /// <summary>
    /// Keys are the enum member names in declaration order, so they round-trip through GetBloom.
    /// </summary>
    public static List<SettingsUI.Item.Value> GetBloomItems()
    {
        List<SettingsUI.Item.Value> list = new List<SettingsUI.Item.Value>();
        string[] names = Enum.GetNames(typeof(BloomLevel));
        foreach (string text in names)
        {
            list.Add(new SettingsUI.Item.Value
            {
                key = text,
                text = Localization.GetTemporaryTerm(text)
            });
        }
        return list;
    }

    /// <summary>
    /// Member names are what get stored in settings. Renaming one makes previously saved values
    /// fail to parse.
    /// </summary>
    public enum BloomLevel
    {
        Off,
        Cheap,
        Fancy
    }
}
