/*
 * Data-only modifier holding whether scores may go negative.
 */
using UnityEngine;

[System.Serializable]
public class WorldModifierAllowNegativeScore : GameModifier
{
    public bool allowNegativeScore;
}
