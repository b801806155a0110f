/*
 * Supplies a horn clip. Without randomPerPress it returns its own clip. With it, the clip comes
 * from a horn picked at random from all PlayerModifierHorn objects.
 */
using UnityEngine;

public class PlayerModifierHorn : GameModifier
{
    public AudioClip clip;
    public bool randomPerPress;

    public float minimumTimeToPlayHornFor = 0.25f;

    /// <summary>
    /// Shared by all horns and replaced by the result of each Start call.
    /// </summary>
    private static PlayerModifierHorn[] allHorns;

    public AudioClip GetClip()
    {
        if (randomPerPress)
        {
            // The picked horn's GetClip picks again if that horn also has randomPerPress set.
            return allHorns[Random.Range(0, allHorns.Length)].GetClip();
        }
        else
        {
            return clip;
        }
    }

    private void Start()
    {
        allHorns = FindObjectsOfType<PlayerModifierHorn>();
    }
}
