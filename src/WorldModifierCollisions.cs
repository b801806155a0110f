/*
 * Game modifier carrying a single on/off flag for collisions, set in the inspector.
 */
using UnityEngine;

public class WorldModifierCollisions : GameModifier {
    public bool on;
}
