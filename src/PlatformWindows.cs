using InControl;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class PlatformWindows : Platform
{
    // PRIVATE AND PROTECTED VARIABLES
    #region

#if UNITY_EDITOR
    const bool DISABLE_STEAM = false;
#else
    const bool DISABLE_STEAM = false;
#endif
    const float SAVELOAD_DELAY = 15f; //only save every 15 seconds
    const bool ENCRYPT = true;
    [SerializeField]
    User _launchedUser = null;

    private volatile bool f_saving;
    private volatile bool f_loading;
    private bool f_ready;
    #endregion

    // PROPERTY METHODS
    #region
    public override PlatformType Type
    {
        get { return PlatformType.Windows; }
    }
    public override InputDeviceStyle DefaultDeviceStyle
    {
        get { return InputDeviceStyle.XboxOne; }
    }
    public override bool AllowKeyboard
    {
        get
        {
            return true;
        }
    }
    public override User LaunchedUser
    {
        get
        {
            return _launchedUser;
        }
    }
    public override bool IsSaving
    {
        get
        {
            return f_saving;
        }
    }
    public override bool IsLoading
    {
        get
        {
            return f_loading;
        }
    }
    public override bool IsReady
    {
        get
        {
            return f_ready;
        }
    }
    #endregion
    // PUBLIC AND PROTECTED MEMBERS
    #region
    public override void Initialize()
    {
        UnityEngine.Debug.Log("Initializing Windows Platform");
        _launchedUser = new User
        {
            username = "Player 1",
            isGuest = false,
            isLaunch = true,
            device = new VirtualDevice(null, DevicePortion.Whole),
            preferedColor = Color.red,
            saveDataEnabled = false,
            saveData = new SaveData(),
            metaData = null,
            avatar = null
        };
        BindController(_launchedUser.device);

        gameObject.AddComponent<SteamManager>();
        StartCoroutine(InitializeCoroutine());
    }

    private IEnumerator InitializeCoroutine()
    {
        UnityEngine.Debug.Log("Giving some init leadway...");
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        UnityEngine.Debug.Log("Validating Steam...");
        if (!SteamManager.Initialized)
        {
            if (UnityEngine.Application.isEditor)
            {
                UnityEngine.Debug.LogWarning("Using a editor without steam enabled. Things may not work as expected!");

                _launchedUser.metaData = new WindowsUserData
                {
                    isEditor = true,
                    saveFile = "editor-data"
                };
                _launchedUser.saveDataEnabled = true;
                _launchedUser.Load();
                InvokeUserUpdated(_launchedUser);
                f_ready = true;
            }
            else
            {
                UnityEngine.Debug.LogError("Failed to initialize the steam manager. Aborting application!");

                Process.Start("steam://run/" + SteamManager.AppID);

                UnityEngine.Application.Quit();
            }
        }
        else
        {
            UnityEngine.Debug.Log("Getting User Info...");

            var steamID = Steamworks.SteamUser.GetSteamID();
            yield return new WaitForEndOfFrame();
            var username = Steamworks.SteamFriends.GetPersonaName().Clone() as string;
            yield return new WaitForEndOfFrame();

            int avatarInt = -1;
            while (avatarInt == -1)
            {
                UnityEngine.Debug.Log("Getting Avatar....");
                avatarInt = Steamworks.SteamFriends.GetLargeFriendAvatar(steamID);
                yield return new WaitForFixedUpdate();
            }

            UnityEngine.Debug.Log("Avatar: " + avatarInt);
            Texture2D avatar = null;
            if (avatarInt > 0)
            {
                uint width, height;
                UnityEngine.Debug.Log("SteamFriends.GetLargeFriendAvatar(" + steamID + ") - " + avatarInt);
                bool success = Steamworks.SteamUtils.GetImageSize(avatarInt, out width, out height);
                if (success && width > 0 && height > 0)
                {
                    UnityEngine.Debug.Log("SteamFriends.GetImageRGBA(" + avatarInt + ")");
                    byte[] data = new byte[width * height * 4];
                    if (Steamworks.SteamUtils.GetImageRGBA(avatarInt, data, (int)(width * height * 4)))
                    {
                        int widthI = (int)width;
                        int heightI = (int)height;

                        avatar = new Texture2D(widthI, heightI, TextureFormat.RGBA32, false, true);
                        avatar.LoadRawTextureData(data);

                        var origCol = avatar.GetPixels();
                        var transCol = new Color[origCol.Length];
                        for (int i = 0; i < origCol.Length; i++)
                        {
                            var widthLevel = Mathf.FloorToInt(i / widthI);
                            var heightLevel = Mathf.FloorToInt(i - widthLevel * widthI);
                            var newHeightLevel = heightI - 1 - widthLevel;
                            var newI = (newHeightLevel * widthI) + heightLevel;
                            transCol[newI] = origCol[i];
                        }
                        avatar.SetPixels(transCol);
                        avatar.Apply();
                    }
                }
            }

            UnityEngine.Debug.Log("Setting up user...");
            _launchedUser.username = username;
            _launchedUser.saveDataEnabled = true;
            _launchedUser.metaData = new WindowsUserData
            {
                isEditor = false,
                steamID = steamID,
                saveFile = steamID.m_SteamID.ToString() + "-data"
            };
            if (avatar != null)
            {
                _launchedUser.avatar = avatar;
                _launchedUser.preferedColor = avatar.GetAdverageColor();
            }
            _launchedUser.Load();

            InvokeUserUpdated(_launchedUser);
            UnityEngine.Debug.Log("Done");
            f_ready = true;
        }
    }
    public override void Deinitialize()
    {
        UnityEngine.Debug.Log("Deinitializing the Windows Platform");
        Save(_launchedUser);
        _launchedUser = null;
    }

    protected override void Update()
    {
        if (UnityEngine.Time.frameCount < 60)
        {
            return;
        }
        if (_launchedUser.device == null || !_launchedUser.device.isAttached)
        {
            for (int i = 0; i < deviceCount; i++)
            {
                VirtualDevice vd = GetVirtualDevice(i);
                if (vd != null && vd.isAttached)
                {
                    User usr = GetUser(vd);
                    if (usr != null)
                    {
                        if (usr != _launchedUser)
                        {
                            UnityEngine.Debug.LogWarning("Unregistering owner of Launch User controller");
                            RemoveUser(usr);
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("User is launch user. This makes no sense!?");
                            UnityEngine.Debug.Break();
                            return;

                        }
                    }
                    _launchedUser.AssignDevice(vd);
                    InvokeUserUpdated(_launchedUser);
                    UnityEngine.Debug.Log("Updating Launched User Controller!");
                    RegisterUser(_launchedUser);
                    BindController(vd);
                    break;
                }
            }
        }
        else
        {
            base.Update();
        }
    }
    public override void AwardTrophy(User user, Constants.Trophies trophy)
    {
        if (user.isGuest || !user.isLaunch)
        {
            return;
        }
        if (!SteamManager.Initialized)
        {
            UnityEngine.Debug.LogWarning("Cannot award trophy " + trophy + " because the steam API is unavailable");
            return;
        }
        UnityEngine.Debug.Log("<color=#FF00F0>Awarding Trophy " + trophy + "</color>");
        if (!Steamworks.SteamUserStats.SetAchievement(trophy.ToString().ToLowerInvariant()))
        {
            UnityEngine.Debug.LogWarning("Failed to award trophy. Probably already exists");
            return;
        }
        if (!Steamworks.SteamUserStats.StoreStats())
        {
            UnityEngine.Debug.LogWarning("Failed to store the stats after a trophy award.");
            return;
        }
    }
    public override bool SaveAll()
    {
        return _launchedUser.Save();
    }

    #region api
    public override bool Save(User user)
    {
        if (!user.saveDataEnabled)
        {
            UnityEngine.Debug.Log(user.username + " cannot save");
            return false;
        }
        if (user.saveData.LastSaveTime + SAVELOAD_DELAY > UnityEngine.Time.realtimeSinceStartup)
        {
            UnityEngine.Debug.Log("SAVE: " + user + " saved to recently and cannot save again");
            return false;
        }
        f_saving = true;

        UnityEngine.Debug.Log(user.username + " saving...");
        user.saveData.OnSave();
        var saveData = JsonConvert.SerializeObject(user.saveData);
        UnityEngine.Debug.Log(user.username + " json: " + saveData);

        var meta = user.metaData as WindowsUserData;

        var savefile = meta.saveFile;
        var encryptionKey = meta.isEditor ? "editor" : (meta.steamID.m_SteamID ^ 2871273049UL).ToString();
        var data = System.Text.Encoding.UTF8.GetBytes(saveData);

        var success = Save(savefile, encryptionKey, data);
        f_saving = false;
        return success;
    }
    public override SaveData Load(User user)
    {
        if (user.saveDataEnabled)
        {
            UnityEngine.Debug.Log(user.username + " loading...");
            f_loading = true;
            var meta = user.metaData as WindowsUserData;
            var savefile = meta.saveFile;
            var encryptionKey = meta.isEditor ? "editor" : (meta.steamID.m_SteamID ^ 2871273049UL).ToString();
            byte[] data = Load(savefile, encryptionKey);
            if (data != null && data.Length > 0)
            {
                UnityEngine.Debug.Log(user.username + " loaded " + data.Length + " bytes.");
                var saveData = System.Text.Encoding.UTF8.GetString(data);
                UnityEngine.Debug.Log(user.username + " load data: " + saveData);

                user.saveData = JsonConvert.DeserializeObject<SaveData>(saveData);
                user.saveData.OnLoad();
                InvokeUserUpdated(user);
            }
            f_loading = false;
        }
        else
        {
            UnityEngine.Debug.Log(user.username + " cannot load");
        }
        if (user.saveData == null)
        {
            user.saveData = new SaveData();
            InvokeUserUpdated(user);
        }
        return user.saveData;
    }
    #endregion
    #endregion
    // PRIVATE AND PROTECTED MEMBERS
    #region
    #region Binary Horridness
    private readonly byte[] signature = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    private readonly int blocksize = 1024;

    private bool Save(string savefile, string encryptionKey, byte[] data)
    {
        string fileLocation = Path.Combine(UnityEngine.Application.persistentDataPath, savefile + ".dat");
        UnityEngine.Debug.Log("Saving all binary data at " + fileLocation);

        if (UnityEngine.Application.isEditor)
        {
            File.WriteAllBytes(fileLocation + ".json", data);
        }

        if (File.Exists(fileLocation))
        {
            File.Delete(fileLocation);
        }
        UnityEngine.Debug.Log("WRITING PASS");

        try
        {
            using (FileStream f = new FileStream(fileLocation, FileMode.Create, FileAccess.Write))
            {
                using (RijndaelManaged rm = new RijndaelManaged())
                {
                    Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(encryptionKey, signature, 10);
                    rm.Key = rfc2898.GetBytes(256 / 8);
                    rm.IV = rfc2898.GetBytes(128 / 8);
                    using (CryptoStream cs = new CryptoStream(f, rm.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                    }
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError("Failed to save: " + ex.Message);
        }
        return false;
    }

    private byte[] Load(string savefile, string encryptionKey)
    {
        string fileLocation = Path.Combine(UnityEngine.Application.persistentDataPath, savefile + ".dat");
        UnityEngine.Debug.Log("Loading all binary data at " + fileLocation);
        if (!File.Exists(fileLocation))
        {
            return null;
        }
        UnityEngine.Debug.Log("READING PASS");


        try
        {
            using (FileStream f = new FileStream(fileLocation, FileMode.Open, FileAccess.Read))
            {
                byte[] data = new byte[f.Length];

                using (RijndaelManaged rm = new RijndaelManaged())
                {
                    Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(encryptionKey, signature, 10);
                    rm.Key = rfc2898.GetBytes(256 / 8);
                    rm.IV = rfc2898.GetBytes(128 / 8);
                    using (CryptoStream cs = new CryptoStream(f, rm.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        // One Read may return only part of the data, so read until the stream ends.
                        int total = 0, n;
                        while (total < data.Length && (n = cs.Read(data, total, data.Length - total)) > 0) total += n;
                        Array.Resize(ref data, total);
                    }
                }
                return data;
            }
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogError("Failed to save: " + ex.Message);
        }

        return null;
    }

    private bool SaveComplex(string savefile, byte[] data)
    {
        string fileLocation = Path.Combine(UnityEngine.Application.persistentDataPath, savefile + ".bin");
        UnityEngine.Debug.Log("Saving all binary data at " + fileLocation);

        int length = Mathf.CeilToInt((data.Length + 4f) / blocksize) * blocksize;

        byte[] padding = new byte[length - (data.Length + 4)];
        for (int i = 0; i < padding.Length; i++)
        {
            padding[i] = (byte)UnityEngine.Random.Range(0, 255);
        }

        byte encrypted = byte.MaxValue; //255

        try
        {

            using (FileStream f = new FileStream(fileLocation, FileMode.Create, FileAccess.Write))
            {
                f.SetLength(0);
                f.WriteByte(encrypted);

                RijndaelManaged rm = new RijndaelManaged();
                using (Stream cryptoStream = new CryptoStream(f, rm.CreateEncryptor(signature, signature), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(data, 0, data.Length);
                    cryptoStream.Write(new byte[] { 0x00, 0xAB, 0xCD, 0xEF }, 0, 4); //to flag the end of the data block to denote padding (including this DELIM)
                    cryptoStream.Write(padding, 0, padding.Length);
                }
            }
        }
        catch (Exception e)
        {

            UnityEngine.Debug.LogError("Failed to save data: " + e.Message);
            return false;
        }

        return true;
    }

    private byte[] LoadComplex(string savefile)
    {
        string fileLocation = Path.Combine(UnityEngine.Application.persistentDataPath, savefile + ".bin");
        UnityEngine.Debug.Log("Loading all binary data at " + fileLocation);
        if (!File.Exists(fileLocation))
        {
            UnityEngine.Debug.LogWarning("Could not find any save data");
            return null;
        }


        try
        {
            byte[] data;
            using (FileStream f = new FileStream(fileLocation, FileMode.Open, FileAccess.Read))
            {
                data = new byte[f.Length - 1]; //because of the start encryption flag

                UnityEngine.Debug.Log("Reading " + f.Length + " bytes");
                int encrypted = f.ReadByte();

                if (encrypted == byte.MaxValue)
                {
                    RijndaelManaged rm = new RijndaelManaged();
                    using (Stream cryptoStream = new CryptoStream(f, rm.CreateDecryptor(signature, signature), CryptoStreamMode.Read))
                    {
                        cryptoStream.Read(data, 0, data.Length);
                    }
                }
                else
                {
                    f.Read(data, 0, data.Length);
                }
            }
            int endDataIndex = 0;

            for (int i = 0; i + 3 < data.Length; i++)
            {
                if (data[i] == 0x00 && data[i + 1] == 0xAB && data[i + 2] == 0xCD && data[i + 3] == 0xEF)
                {
                    endDataIndex = i;
                    break;
                }
            }
            var cleanData = new byte[endDataIndex];
            Array.Copy(data, cleanData, endDataIndex);
            return cleanData;

        }
        catch (Exception ex)
        {

            UnityEngine.Debug.LogError("Failed to load save data: " + ex.Message);
            return null;
        }
    }
    #endregion
    #endregion
}
