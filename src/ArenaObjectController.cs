/*
 * Switches every listed arena wall on or off once, in Awake, from the world-wide track-walls
 * modifier: on for any nonzero likelihood, off only for 0.
 */
using UnityEngine;

public class ArenaObjectController : MonoBehaviour
{
    public GameObject[] arenaWalls;
    TypedGameModifierRow<WorldModifierTrackWalls> _trackWallsRow;

    void Awake()
    {
        _trackWallsRow = new TypedGameModifierRow<WorldModifierTrackWalls>(0);
        SetWalls();
    }

    void SetWalls()
    {
        float percentage = _trackWallsRow.selected.likelihoodPercent;
        bool on = percentage == 0 ? false : true;
        foreach(var wall in arenaWalls) {
            wall.SetActive(on);
        }
    }
}
