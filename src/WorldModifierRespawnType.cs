/*
 * Data-only modifier holding the respawn type.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

[System.Serializable]
public class WorldModifierRespawnType : GameModifier
{

    public RespawnType type;

}
