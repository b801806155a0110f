using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Versional data and build settings for Easy Build instance.
/// </summary>
[System.Serializable]
public class EasyBuildData : ScriptableObject
{
    public const string buildDataPath = "Assets/BuildData.asset";

    /// <summary>
    /// Current name of the version.
    /// </summary>
    public string versionName = "Angry Polar Bear";
    /// <summary>
    /// Release major version count.
    /// </summary>
    public long versionRelease = 0;
    /// <summary>
    /// Debug minor version count.
    /// </summary>
    public long versionDebug;
    /// <summary>
    /// Compiler revision count.
    /// </summary>
    public long versionCompile = 0;

    /// <summary>
    /// Sets whether or not Easy Build should track the
    /// compile count by one each compile.
    /// </summary>
    public bool trackCompile = true;

    /// <summary>
    /// The platform the game is built for.
    /// </summary>
    public StandaloneBuildTarget platform = StandaloneBuildTarget.Windows;
    /// <summary>
    /// Windows build architecture type.
    /// </summary>
    public WindowsBuildArchitecture windowsArchitecture;
    /// <summary>
    /// Unix build architecture type.
    /// </summary>
    public UnixBuildArchitecture unixArchitecture;
    /// <summary>
    /// Linux headless server build.
    /// </summary>
    public bool linuxHeadless;
    /// <summary>
    /// Web streamed build type.
    /// </summary>
    public bool webStreamed;
    /// <summary>
    /// Web offline build type.
    /// </summary>
    public bool webOffline;
    /// <summary>
    /// The build type of the game.
    /// </summary>
    public BuildType buildType = BuildType.Debug;

    /// <summary>
    /// Gets the full version string including the name and version numbers.
    /// </summary>
    /// <returns></returns>
    public string GetVersionFullString()
    {
        return versionName + " (" + GetVersionString() + ")";
    }

    /// <summary>
    /// Gets the version str.
    /// </summary>
    /// <returns></returns>
    public string GetVersionString()
    {
        return (versionRelease + "." + versionDebug + "." + versionCompile).ToString();
    }
}

/// <summary>
/// Holder class for build scenes.
/// </summary>
[System.Serializable]
public class BuildScene
{
    /// <summary>
    /// Name of the scene.
    /// </summary>
    public string name;
    /// <summary>
    /// Path to the scene.
    /// </summary>
    public string path;
    /// <summary>
    /// Whether or not the scene should be included in the build.
    /// </summary>
    public bool enabled = false;
}
