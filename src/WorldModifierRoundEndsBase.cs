/*
 * Abstract, empty slider-modifier base that the time-limit and lap-limit round enders derive from.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public abstract class WorldModifierRoundEndsBase : GameModifierSlidable
{

}
