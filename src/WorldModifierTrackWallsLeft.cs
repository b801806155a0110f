/*
 * Left-side copy of WorldModifierTrackWalls that adds nothing to its likelihood setting.
 */
using UnityEngine;

public class WorldModifierTrackWallsLeft : WorldModifierTrackWalls
{
}
