/*
 * Data-only modifier holding an off flag, a prefab and an in-group spacing.
 */
using UnityEngine;

[System.Serializable]
public class PlayerModifierTronModeObjectType : GameModifier
{
    public bool off = false;
    public GameObject prefabToUse;
    public float inGroupSpacing = 1;

}
