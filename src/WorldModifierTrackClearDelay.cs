using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// Data-only modifier holding a track-clear delay.
/// </summary>
[System.Serializable]
public class WorldModifierTrackClearDelay : GameModifier
{
    public float delay;

}
