using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
/// <summary>
/// Opt-in serialization writes only members marked JsonProperty, so LastSaveTime, LastLoadTime and
/// IsPrefsDirty are never saved.
/// </summary>
[System.Serializable]

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public class SaveData
{
    public SaveData()
    {
        this.IsPrefsDirty = false;
    }

    /// <summary>
    /// The time it took to save the data.
    /// </summary>
    public float LastSaveTime { get; private set; }

    /// <summary>
    /// The time it took to load the data.
    /// </summary>
    public float LastLoadTime { get; private set; }

    /// <summary>
    /// The private field is still read and written because it carries JsonProperty; the value
    /// stored under "__version" is what a loaded file reports.
    /// </summary>
    [JsonProperty("__version")]
    private string _version = "5";

    /// <summary>
    /// Save data version.
    /// This is used to prevent old files from being loaded.
    /// When this version is changed, it won't read any old files, but it will be overwritten.
    /// </summary>
    public string Version => this._version;

    /// <summary>
    /// Context menu options for the preferences type of save files.
    /// This really just stores arbitrary data.
    /// </summary>
    [JsonProperty("preferences")]
    private Dictionary<string, object> preferences = new Dictionary<string, object>();

    /// <summary>
    /// Global statistics of the player.
    /// Player wins and losses across all themes
    /// </summary>
    [JsonProperty("global_statistics")]
    public PlayerStatistics globalStatistics;

    /// <summary>
    /// The index of this colour the player chose
    /// </summary>
    [JsonProperty("color_index")]
    public int colorIndex = 0;

    /// <summary>
    /// Set by any preference change, including a read that inserts a default; cleared only by
    /// OnSave and OnLoad.
    /// </summary>
    public bool IsPrefsDirty { get; set; }
    
    /// <summary>
    /// Per-Player Custom Settings
    /// Key = Player Index, Value = Setting
    /// </summary>
    [JsonProperty("pp_settings")]
    public Dictionary<int, int> perplayerSettings = new Dictionary<int, int>();

    /// <summary>
    /// Some kind of tracking object for trophies.
    /// Trophies are used to track player progress in certain theme mechanics. Within challenges, server settings, etc.
    /// </summary>
    [JsonProperty("trophy_tracking", NullValueHandling = NullValueHandling.Ignore)]
    public PlayerObj.TrophyTracking trophyTracking = new PlayerObj.TrophyTracking();

    /// <summary>
    /// Stores seconds since application start at the moment of saving, not how long the save took.
    /// </summary>
    public void OnSave()
    {
        this.LastSaveTime = Time.realtimeSinceStartup;
        this.IsPrefsDirty = false;
    }

    public void OnLoad()
    {
        this.LastLoadTime = Time.realtimeSinceStartup;
        this.IsPrefsDirty = false;
    }

    /// <summary>
    /// Returns true if the preference exists under the key.
    /// </summary>
    public bool HasPreference(string key)
    {
        if(this.preferences == null) this.preferences = new Dictionary<string, object>();
        return this.preferences.ContainsKey(key);
    }

    /// <summary>
    /// Returns the preference value for the key, and if not found, returns the provided default value
    /// </summary>
    public object GetPreference(string key, object defaultValue)
    {
        if(this.preferences == null) this.preferences = new Dictionary<string, object>();
        object s;
        // A missing key is inserted with the default and marks the data dirty, so later reads
        // return that stored default even if the caller passes a different one.
        if(!this.preferences.TryGetValue(key, out s))
        {
            this.IsPrefsDirty = true;
            this.preferences.Add(key, defaultValue);
            return defaultValue;
        }
        return s;
    }

    /// <summary>
    /// Sets the key to the provided value
    /// </summary>
    public void SetPreference(string key, object value)
    {
        // The field can be null after loading a file that holds "preferences": null, so it is
        // rebuilt before writing.
        if(this.preferences == null) this.preferences = new Dictionary<string, object>();
        this.IsPrefsDirty = true;
        this.preferences[key] = value;
    }

    /// <summary>
    /// Clears all preferences completely
    /// </summary>
    public void ClearPreferences()
    {
        if(this.preferences == null) this.preferences = new Dictionary<string, object>();
        this.IsPrefsDirty = true;
        this.preferences.Clear();
    }

    /// <summary>
    /// Clears a preference based on the key name
    /// </summary>
    public bool ClearPreference(string key)
    {
        if(this.preferences == null) this.preferences = new Dictionary<string, object>();
        // Only an actual removal marks the data dirty; removing an absent key leaves the flag
        // untouched.
        if(this.preferences.Remove(key))
        {
            this.IsPrefsDirty = true;
            return true;
        }
        return false;
    }
}

/// <summary>
/// Not longer supported.
/// </summary>
[Obsolete("Use the proper UserSave file attached to the user object.")]
public static class UserPrefs
{
    /// <summary>
    /// Every UserPrefs call reads and writes the master player's save data only; other players'
    /// preferences are never touched.
    /// </summary>
    public static bool IsDirty => Platform.MasterPlayer.saveData.IsPrefsDirty;

    /// <summary>
    /// Clears all preferences.
    /// </summary>
    public static void DeleteAll()
    {
        Platform.MasterPlayer.saveData.ClearPreferences();
    }

    /// <summary>
    /// Removes the specified key.
    /// </summary>
    public static void DeleteKey(string key)
    {
        Platform.MasterPlayer.saveData.ClearPreference(key);
    }

    /// <summary>
    /// Gets the requested float, or default value if not found.
    /// </summary>
    public static float GetFloat(string key, float defaultValue = 0)
    {
        if(Application.isPlaying && Platform.MasterPlayer.saveData.GetPreference(key, defaultValue) is double d) return (float)d;
        return GetValue<float>(key, defaultValue);
    }

    /// <summary>
    /// Gets the requested string, or default value if not found.
    /// </summary>
    public static string GetString(string key, string defaultValue = "")
    {
        return GetValue<string>(key, defaultValue);
    }

    /// <summary>
    /// Gets the requested integer, or default value if not found.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        // Ints are stored as longs and numbers loaded from JSON come back as longs, so the value
        // is read as a long and narrowed; values outside the int range wrap.
        return (int)GetValue<long>(key, defaultValue); // The int may not be there, so we'll cast the long to an int, since longs are saved and not ints.
    }

    /// <summary>
    /// Sets the requested float.
    /// </summary>
    public static void SetFloat(string key, float value)
    {
        SetValue(key, value);
    }

    /// <summary>
    /// Sets the requested string.
    /// </summary>
    public static void SetString(string key, string value)
    {
        SetValue(key, value);
    }

    /// <summary>
    /// Sets the requested integer
    /// </summary>
    public static void SetInt(string key, int value)
    {
        SetValue(key, (long)value); // This puts the data as a long because data types are somewhat of a mess in the shared mechanics, so we'll ALWAYS save ints as longs.
    }

    /// <summary>
    /// Unused, unsupported legacy feature.
    /// </summary>
    public static void Save()
    {
        Debug.LogWarning("Saving is not supported in this mode!");
    }

    /// <summary>
    /// Returns true if the preference setting key exists.
    /// </summary>
    public static bool HasKey(string key)
    {
        return Platform.MasterPlayer.saveData.HasPreference(key);
    }

    /// <summary>
    /// Sets a key with any specified value.
    /// </summary>
    public static void SetValue(string key, object value)
    {
        // Outside play mode nothing is written, so edit-mode scripts cannot change the save data.
        if(!Application.isPlaying)
        {
            Debug.LogError("Cannot set UserPrefs values in edit mode!");
            return;
        }
        Platform.MasterPlayer.saveData.SetPreference(key, value);
    }

    /// <summary>
    /// Returns any value, or the default value if it wasn't found.
    /// </summary>
    public static T GetValue<T>(string key, T defaultValue)
    {
        if(!Application.isPlaying)
        {
            Debug.LogError("Cannot get UserPrefs values in edit mode!");
            return defaultValue;
        }
        var raw = Platform.MasterPlayer.saveData.GetPreference(key, defaultValue);
        // A stored null returns default(T), not the caller's defaultValue; for int that is 0.
        if(raw == null) return default(T);
        var expected = typeof(T);
        var actual = raw.GetType();
        // On a type mismatch the stored value is overwritten with the default, so a float saved
        // under a key later read as a long is lost.
        if(!expected.IsAssignableFrom(actual))
        {
            Debug.LogError("Mismatching UserPrefs type! Was expecting " + typeof(T).FullName + " but got " + raw.GetType().FullName);
            SetValue(key, defaultValue);
            return defaultValue;
        }
        return (T)raw;
    }
}
