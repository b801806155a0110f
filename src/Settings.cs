/*
 * Stores settings in UserPrefs under the Setting enum name, with built-in defaults held in
 * defaultValues. The constructor fills most defaults; Start adds screen and language defaults,
 * then writes every default that has no stored key. Start then applies startup settings:
 * eight-player mode is forced off, Twitch connects if enabled, and the stored language is applied
 * after the frame ends. Bool settings are stored as the strings On and Off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Settings : UnitySingletonPersistent<Settings>
{
    public const string Off = "Off";

    public const string On = "On";

    private Dictionary<Setting, string> cachedStringValues;

    private Dictionary<Setting, float> cachedFloatValues;

    private Dictionary<Setting, int> cachedIntValues;

    private Dictionary<Setting, object> defaultValues;

    public Settings()
    {
        Dictionary<Setting, object> dictionary = new Dictionary<Setting, object>();
        dictionary.Add(Setting.MasterVolume, 100);
        dictionary.Add(Setting.MusicVolume, 100);
        dictionary.Add(Setting.SfxVolume, 100);
        dictionary.Add(Setting.ControllerSoundsVolume, 100);
        dictionary.Add(Setting.Language, "en-us");
        dictionary.Add(Setting.EightPlayer, "Off");
        dictionary.Add(Setting.AiEnabled, "On");
        dictionary.Add(Setting.TwitchEnabled, "Off");
        dictionary.Add(Setting.TwitchUsername, string.Empty);
        dictionary.Add(Setting.TwitchDisplayLocation, "topleft");
        dictionary.Add(Setting.TwitchDisplayChat, "Off");
        dictionary.Add(Setting.TwitchVotesRequired, "1");
        dictionary.Add(Setting.TwitchVoteType, "Instant");
        dictionary.Add(Setting.ScreenSpaceReflection, "On");
        dictionary.Add(Setting.Bloom, GraphicSettings.BloomLevel.Fancy.ToString());
        dictionary.Add(Setting.SpreadAcrossMultipleDisplays, "Off");
        defaultValues = dictionary;
    }

    private void Start()
    {
        Resolution currentResolution = Screen.currentResolution;
        // These are set before LoadDefaults, so a first launch stores the current resolution, full
        // screen and the system language, while existing keys are kept.
        defaultValues[Setting.Resolution] = currentResolution.ToString();
        defaultValues[Setting.FullScreen] = "On";
        defaultValues[Setting.Language] = Platform.instance.SystemLanguage.ToString();
        Debug.Log("defaultValues for language = " + defaultValues[Setting.Language]);
        LoadDefaults();
        // Eight-player mode is reset to Off on every start, overwriting the stored value.
        Globals.instance.eightPlayerMode = false;
        UnitySingleton<Settings>.instance.Set(Setting.EightPlayer, "Off");
        TwitchReader.channel = GetString(Setting.TwitchUsername);
        // Twitch runs only when the stored setting is On and Globals.twitchEnabled is true.
        UnitySingleton<TwitchReader>.instance.on = GetBool(Setting.TwitchEnabled) && Globals.twitchEnabled;
        MessageInterpreter.Instance.UpdateSettings();
        if (UnitySingleton<TwitchReader>.instance.on)
        {
            UnitySingleton<TwitchReader>.instance.Connect(null);
        }
        if (Globals.enableLocalisation)
        {
            string @string = GetString(Setting.Language);
            Debug.Log("Stored lang " + @string);
            GameController.instance.StartCoroutine(SetLanguageOnNextFrameIfShould(@string));
        }
        // MouseIsLastPlayer has no default, so it reads as false until On is stored.
        Globals.useMouseInLastPlayerSlot = GetBool(Setting.MouseIsLastPlayer);
        SettingsUI.instance.Init();
    }

    /// <summary>
    /// Switches only when the stored language differs from the default language of Localization.
    /// </summary>
    private IEnumerator SetLanguageOnNextFrameIfShould(string lang)
    {
        yield return new WaitForEndOfFrame();
        Language languageFromString = Localization.GetLanguageFromString(lang);
        if (languageFromString != UnitySingleton<Localization>.instance.DefaultLanguage)
        {
            Debug.Log("set language = " + lang);
            UnitySingleton<Localization>.instance.SetLanguage(languageFromString);
        }
        yield return new WaitForEndOfFrame();
    }

    public void Set(Setting setting, string value)
    {
        Debug.Log("set " + setting + value);
        // Every Set saves immediately, so LoadDefaults saves once per missing key.
        UserPrefs.SetString(Key(setting), value);
        UserPrefs.Save();
    }

    public void Set(Setting setting, float value)
    {
        UserPrefs.SetFloat(Key(setting), value);
        UserPrefs.Save();
    }

    public void Set(Setting setting, int value)
    {
        string key = Key(setting);
        UserPrefs.SetInt(key, value);
        UserPrefs.Save();
    }

    /// <summary>
    /// Unlike GetString, ignores defaults and returns empty when nothing is stored.
    /// </summary>
    public static string GetLanguageSetting(Setting setting)
    {
        return UserPrefs.GetString(Key(setting), string.Empty);
    }

    /// <summary>
    /// Returns the stored string, else the default if that is a string, else the empty string.
    /// </summary>
    public string GetString(Setting setting, bool cache = true, bool isBool = false)
    {
        return UserPrefs.GetString(Key(setting), GetDefaultStringValue(setting));
    }

    public float GetFloat(Setting setting, bool cache = true)
    {
        return UserPrefs.GetFloat(Key(setting), GetDefaultFloatValue(setting));
    }

    public int GetInt(Setting setting, bool cache = true)
    {
        return UserPrefs.GetInt(Key(setting), GetDefaultIntValue(setting));
    }

    public bool GetBool(Setting setting, bool cache = true)
    {
        // Only the exact string On counts as true; on, Off and empty are all false.
        return GetString(setting, cache, true) == "On";
    }

    private object GetDefault(Setting setting)
    {
        if (defaultValues.ContainsKey(setting))
        {
            return defaultValues[setting];
        }
        return null;
    }

    /// <summary>
    /// The boxed default must match the requested type exactly. Example: MasterVolume's default is
    /// the int 100, so GetDefaultFloatValue returns 0f for it. No default set in this class is a
    /// bool, so this returns false for every one of them.
    /// </summary>
    public bool GetDefaultBoolValue(Setting setting)
    {
        object obj = GetDefault(setting);
        if (obj != null && obj is bool)
        {
            return (bool)obj;
        }
        return false;
    }

    public string GetDefaultStringValue(Setting setting)
    {
        object obj = GetDefault(setting);
        if (obj != null && obj is string)
        {
            return (string)obj;
        }
        return string.Empty;
    }

    public float GetDefaultFloatValue(Setting setting)
    {
        object obj = GetDefault(setting);
        if (obj != null && obj is float)
        {
            return (float)obj;
        }
        return 0f;
    }

    public int GetDefaultIntValue(Setting setting)
    {
        object obj = GetDefault(setting);
        if (obj != null && obj is int)
        {
            return (int)obj;
        }
        return 0;
    }

    /// <summary>
    /// Keys are enum member names, so renaming a member moves its value to a new key and the old
    /// stored value is no longer read.
    /// </summary>
    public static string Key(Setting setting)
    {
        return setting.ToString();
    }

    public static bool ParseBool(string str)
    {
        return str == "On";
    }

    /// <summary>
    /// Settings without a default are skipped, and a default that is not a string, float or int is
    /// not written.
    /// </summary>
    private void LoadDefaults()
    {
        foreach (Setting value in System.Enum.GetValues(typeof(Setting)))
        {
            if (!defaultValues.ContainsKey(value))
            {
                continue;
            }
            string text = Key(value);
            if (!UserPrefs.HasKey(text))
            {
                object obj = defaultValues[value];
                if (obj is string)
                {
                    Set(value, obj as string);
                }
                if (obj is float)
                {
                    Set(value, (float)obj);
                }
                if (obj is int)
                {
                    Set(value, (int)obj);
                }
            }
        }
    }
}
