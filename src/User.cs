using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A wrapper class that contains relevant per-player information.
/// Instances of this class (unless on the web) should be considered singletons and not duplicated unless you know damn well what you're doing.
/// This class wraps the saved data file, and contains relevant information saved from platforms for a player.
/// </summary>
[Serializable]
public class User
{
    /// <summary>
    /// A default user, used effectively a placeholder if a user doesn't exist for a player.
    /// </summary>
    public static User Default = new User()
    {
        username = "Guest",
        avatar = null,
        metaData = null,
        device = null,
        isGuest = true,
        saveDataEnabled = false,
        saveData = new SaveData(),
        preferedColor = Color.magenta,
        isLaunch = false
    };

    /// <summary>
    /// The user's avatar, or null
    /// </summary>
    public Texture2D avatar;

    /// <summary>
    /// The user-provided name, or "Guest"
    /// </summary>
    public string username = "Guest";

    /// <summary>
    /// The user's device, or null if the user is not using a physical device (e.g. keyboard on PC)
    /// </summary>
    public VirtualDevice device;

    /// <summary>
    /// If the user is a guest.
    /// </summary>
    public bool isGuest = false;

    /// <summary>
    /// If this user is a launched user
    /// </summary>
    public bool isLaunch = false;

    /// <summary>
    /// If the user has save data (e.g. a file could have been loaded)
    /// </summary>
    public bool saveDataEnabled = false;

    /// <summary>
    /// The user's prefered color
    /// </summary>
    public Color preferedColor = Color.white;

    /// <summary>
    /// Platform specific data.
    /// E.G. On PS4, the user id is stored here.
    /// </summary>
    public object metaData;

    /// <summary>
    /// The cached save data
    /// </summary>
    public SaveData saveData = new SaveData();

    public bool deviceCheck = false;

//===== Utility Methods =====

    /// <summary>
    /// Assigns the device to the user.
    /// You can also assign this via the <see cref="device"/> field.
    /// </summary>
    public void AssignDevice(VirtualDevice device)
    {
        this.device = device;
    }

    /// <summary>
    /// Assigns an avatar texture to the user
    /// </summary>
    public void AssignAvatar(Texture2D avatar)
    {
        this.avatar = avatar;
    }

    /// <summary>
    /// Assigns a username to the user
    /// You can also assign this via the <see cref="username"/> field.
    /// </summary>
    public void AssignUsername(string username)
    {
        this.username = username;
    }

    /// <summary>
    /// Default player color you can use for things like the engine color.
    /// You can also assign this via the <see cref="preferedColor"/> field.
    /// </summary>
    public void AssignPreferedColour(Color color)
    {
        this.preferedColor = color;
    }

    /// <summary>
    /// Assigns meta data to the user.
    /// This should be platform specific stuff, otherwise, it's recommended you put this stuff into save files.
    /// </summary>
    public void AssignPlatformData(object data)
    {
        this.metaData = data;
    }

//===== Saving =====

    /// <summary>
    /// Saves the current settings of the user to the file system.
    /// This takes data from <see cref="saveData"/>, and saves it to a file if saving is enabled.
    /// </summary>
    public bool Save()
    {
        // Saving is refused before the platform is asked, so the shared guest Default (saving off)
        // never writes a file.
        if(!this.saveDataEnabled) return false;
        return Platform.instance.Save(this);
    }

    /// <summary>
    /// Loads the settings for the user from the file system.
    /// Loaded data contains settings such as lists of trophies, custom preferences, etc.
    /// The save data will remain enabled regardless if it exists or not, it's up to you to use the data.
    /// </summary>
    public SaveData Load()
    {
        // The field is replaced by whatever the platform returns, even with saving disabled, so
        // the caller and the user hold the same object.
        return this.saveData = Platform.instance.Load(this);
    }

//===== More Data Methods =====

    /// <summary>
    /// Returns true if the save data has a preference with the specified key.
    /// Primarily used for accessing arbitrary saved data.
    /// </summary>
    public bool HasPreference(string key)
    {
        // A missing save object reads as "no preference" instead of throwing.
        return this.saveData != null && this.saveData.HasPreference(key);
    }

    /// <summary>
    /// Primarily used for accessing arbitrary saved data.
    /// </summary>
    /// <exception cref="InvalidCastException"></exception>
    public T GetPreference<T>(string key, T defaultValue)
    {
        // An empty SaveData is created so the lookup has somewhere to store the default, because a
        // missing key is inserted on read.
        if(this.saveData == null) this.saveData = new SaveData();
        // Unboxing throws if the stored type differs; for example, an int written through
        // UserPrefs.SetInt is stored as a long, so GetPreference<int> on that key throws.
        return (T)this.saveData.GetPreference(key, defaultValue);
    }

    /// <summary>
    /// Primarily used for accessing arbitrary saved data.
    /// </summary>
    public void SetPreference(string key, object value)
    {
        if(this.saveData == null) this.saveData = new SaveData();
        this.saveData.SetPreference(key, value);
    }

//===== Misc =====

    /// <summary>
    /// Returns "User [username] [G : isGuest][L : isLaunch][S : saveDataEnabled]"
    /// </summary>
    public override string ToString()
    {
        // For example, a launched guest with saving off prints "User Guest [GL]".
        return "User " + this.username + " [" + (this.isGuest ? "G" : string.Empty) + (this.isLaunch ? "L" : string.Empty) + (this.saveDataEnabled ? "S" : string.Empty) + "]";
    }
}
