/*
 * Unlocks and queries Steam achievements named after Constants.Trophies members. InitCache fills
 * an array of member names once, indexed by enum value. UnlockAchievement uses that array, then
 * sets and stores the stats.
 */
using Steamworks;

public static class SteamAchievements
{
    static bool inited = false;
    static string[] achievementNames;

    public static void InitCache()
    {
        if (inited)
            return;

        var names = (Constants.Trophies[])System.Enum.GetValues(typeof(Constants.Trophies));
        achievementNames = new string[names.Length];

        for (int i = 0; i < names.Length; i++)
        {
            var name = names[i];
            // Indexing by numeric value needs the enum values to run from 0 without gaps, or this
            // goes out of range.
            achievementNames[(int)name] = name.ToString();
        }
        inited = true;
    }

    static string ToString(Constants.Trophies a) { return a.ToString().Replace("Constants.Trophies.", string.Empty); }

    public static void UnlockAchievement(Constants.Trophies a)
    {
        InitCache();
        var result = SteamUserStats.SetAchievement(achievementNames[(int)a]);
        UnityEngine.Debug.Log(result);
        // StoreStats pushes the newly set achievement to Steam after each unlock.
        SteamUserStats.StoreStats();
    }

    public static bool HasAchievement(Constants.Trophies a)
    {
        bool has = false;
        // This lookup uses the name directly and does not go through the cache.
        SteamUserStats.GetAchievement(ToString(a), out has);
        return has;
    }
}
