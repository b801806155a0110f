/*
 * Creates the Platform singleton on Awake unless one already exists.
 */
using UnityEngine;

public class IntializePlatform : MonoBehaviour
{
    void Awake()
    {
        if (!Platform.exists)
        {
            UnityEngine.Debug.Log("PLATFORM_INITIALIZER ::::::::::: INITIALIZING PLATFORM");
            Platform.CreateInstance();
        }
    }
}
