using UnityEngine;

/// <summary>
/// The singleton class that holds version data and settings from Easy Build as a runtime object.
/// </summary>
public class EasyBuildManager : MonoBehaviour
{
    /// <summary>
    /// The gameobject's private instance of the class.
    /// </summary>
    static EasyBuildManager _instance;
    /// <summary>
    /// The gameobject's public instance of the class.
    /// </summary>
    public static EasyBuildManager instance
    {
        get
        {
            // Unity's bool check is also false for destroyed objects, so a destroyed instance
            // triggers a new scene search, which may return null.
            if(!_instance)
            {
                _instance = GameObject.FindObjectOfType<EasyBuildManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Build data from version builder asset.
    /// </summary>
    [SerializeField] EasyBuildData _buildata;
    /// <summary>
    /// Build data from the version builder.
    /// </summary>
    public EasyBuildData buildData
    {
        get
        {
            return _buildata;
        }
    }

    void Awake()
    {
        // A duplicate removes only its own component and leaves its GameObject. The first manager
        // found persists across scene loads.
        if(instance != this)
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }
    
    /// <summary>
    /// Checks how the current version is relative to provided version numbers.
    /// </summary>
    /// <param name="release"> Release major version count. </param>
    /// <param name="debug"> Debug minor version count or -1. </param>
    /// <param name="compile"> Compiler revision count or -1. </param>
    /// <returns></returns>
    public static int CheckVersion(long release, long debug = -1, long compile = -1)
    {
        // Returns 1 when the given version is newer than the current one, -1 when older, and 0
        // when equal. A negative debug or compile part is skipped. Example: if current is 1.2.5,
        // CheckVersion(1, 3) gives 1 and CheckVersion(1) gives 0.
        long[] data = GetVersionCode();

        if(release > data[0])
        {
            return 1;
        }
        else if(release < data[0])
        {
            return -1;
        }

        if(debug >= 0 && debug > data[1])
        {
            return 1;
        }
        else if(debug >= 0 && debug < data[1])
        {
            return -1;
        }

        if(compile >= 0 && compile > data[2])
        {
            return 1;
        }
        else if(compile >= 0 && compile < data[2])
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Gets the name of the current version.
    /// </summary>
    /// <returns></returns>
    public static string GetVersionName()
    {
        // This and the other getters need a manager in the scene with build data assigned.
        return instance.buildData.versionName;
    }

    /// <summary>
    /// Gets the current version string.
    /// </summary>
    /// <returns></returns>
    public static string GetVersionString()
    {
        return instance.buildData.GetVersionString();
    }

    /// <summary>
    /// Gets the current version string with the version name in the prefix.
    /// </summary>
    /// <returns></returns>
    public static string GetVersionFullString()
    {
        return instance.buildData.GetVersionFullString();
    }

    /// <summary>
    /// Gets an array of the current version numbers.
    /// </summary>
    /// <returns></returns>
    public static long[] GetVersionCode()
    {
        // Order is release, debug, compile. A new array is built on each call.
        return new long[] { instance.buildData.versionRelease, instance.buildData.versionDebug, instance.buildData.versionCompile };
    }
    /// <summary>
    /// Gets the build type of the current build.
    /// </summary>
    /// <returns></returns>
    public static BuildType GetBuildType()
    {
        return instance.buildData.buildType;
    }
    /// <summary>
    /// Gets the build platform of the current build.
    /// </summary>
    /// <returns></returns>
    public static StandaloneBuildTarget GetBuildPlatform()
    {
        return instance.buildData.platform;
    }
}
