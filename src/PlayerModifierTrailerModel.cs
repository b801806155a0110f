/*
 * Holds a trailer model choice and a per-trailer random flag, with no behaviour.
 */
using UnityEngine;

public class PlayerModifierTrailerModel : GameModifier
{
    public enum Type { Boat, Caravan, Basic, Container }
    public Type type;

    public bool randomForEach;
}
