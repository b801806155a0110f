/*
 * Modifier that holds only a clear flag and has no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModifierTronModeClearBetweenRounds : GameModifier
{
    public bool clear = false;

}
