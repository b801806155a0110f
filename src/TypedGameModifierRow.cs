/*
 * Wraps the modifier row that contains type T and works out which T is in effect for a player. The
 * constructor looks the row up once in GameModifierTable.instance, so the table must exist first.
 * selected resolves the value for the stored player, and GetSelectedForPlayer resolves it for any
 * player, both using the same fallback rule.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class TypedGameModifierRow<T>
where T : GameModifier
{
    public GameModifierRow row;
    public int player;

    public T selected { 
        get {
            T chosen = row.GetSelectedModifier<T>(player);
            if (row.canBePlayerChosen) {
                // When players may choose and the pick is null or is row.chosenByPlayerOption
                // itself, the row's fallback option is used instead.
                if (chosen == null || chosen == row.chosenByPlayerOption) {
                    chosen = row.GetFallbackOptionIfPlayerChosenIsStillSelected<T>(player);
                }
            }

            return chosen;
        }
    }

    public TypedGameModifierRow(PlayerObj player) : this(player.playerNumber) {
    }

    public  TypedGameModifierRow(int player = 0) {
        this.player = player;
        row = GameModifierTable.instance.FindRowContaining<T>();
    }

    public T GetSelectedForPlayer(int player = 0) {
        T chosen = row.GetSelectedModifier<T>(player);
        if (row.canBePlayerChosen) {
            if (chosen == null || chosen == row.chosenByPlayerOption) {
                chosen = row.GetFallbackOptionIfPlayerChosenIsStillSelected<T>(player);
            }
        }

        return chosen;    
    }
}
