
/*
 * Destroys every skidmark-tagged object in response to game events, with each event gated by its
 * own flag. By default it cleans on match start and scene load, but not on round start.
 */
using UnityEngine;

public class SkidmarkCleaner : IListenToMainGameEvents
{
    const string SKIDMARK_TAG = "Skidmark";

    public bool cleanRoundStart = false;
    public bool cleanMatchStart = true;
    public bool cleanSceneLoaded = true;

    public override void OnMatchStart()
    {
        if (!cleanMatchStart)
            return;

        Clean();
    }

    public override void OnRoundStart()
    {
        if (!cleanRoundStart)
            return;

        Clean();
    }

    public override void OnSceneLoaded()
    {
        if (!cleanSceneLoaded)
            return;

        Clean();
    }

    /// <summary>
    /// Clean is static, so it can also be run from the inspector button. FindGameObjectsWithTag
    /// returns only active objects, so inactive skidmarks survive.
    /// </summary>
    [Button("Clean Track", 255, 255, 0)]
    public static void Clean()
    {
        Debug.Log("Cleaning Tracks...");
        foreach (GameObject g in GameObject.FindGameObjectsWithTag(SKIDMARK_TAG))
        {
            Destroy(g);
        }
    }
}
