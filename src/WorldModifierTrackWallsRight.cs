/*
 * Right-side copy of WorldModifierTrackWalls with no members of its own.
 */
using UnityEngine;

public class WorldModifierTrackWallsRight : WorldModifierTrackWalls
{
}
