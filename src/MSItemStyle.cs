/*
 * Game style button: selecting it makes the style current, applies the style's default preset and
 * clears the mutator sets of every MutatorsUI, so no mutator choice carries over to the new style.
 * Locked and LockedText gate styles behind the first player's match count.
 */
using UnityEngine;


public class MSItemStyle : ManyScreenItem {

    public GameStyle style;

    public override void Select() {
        base.Select();
        GameStyle.currentStyle = style;
        GameStyle.currentStyle.defaultPreset.Apply(true);
        MutatorsUI.ClearAllMutatorSetsWhenSelectingAGameMode();
    }

    public override string GetInformationBody() {
        return style.menuDescription;
    }

    /// <summary>
    /// Unlocked when the UnlockEverything setting is on, for the Knockout style, or when any link
    /// from the player list to the first player's statistics is missing; otherwise locked until
    /// that player's matchCount reaches the required minimum.
    /// </summary>
    public override bool Locked {
        get {
            if (UnitySingleton<Settings>.instance.GetBool(Setting.UnlockEverything, false)) {
                return false;
            }
            if(style.style == GameStyle.Style.Knockout) {
                return false;
            }
            if (GameController.instance.playerObjs == null) {
                return false;
            }
            if (GameController.instance.playerObjs.Length == 0) {
                return false;
            }
            if(GameController.instance.playerObjs[0] == null) {
                return false;
            }
            if(GameController.instance.playerObjs[0].User == null) {
                return false;
            }
            if (GameController.instance.playerObjs[0].User.saveData == null) {
                return false;
            }
            if (GameController.instance.playerObjs[0].User.saveData.globalStatistics == null) {
                return false;
            }
            if (GameController.instance.playerObjs[0].User.saveData.globalStatistics.matchCount >= Globals.minQuickGamesRequiredToUnlockGameModes) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Shows progress toward the unlock, for example a matchCount of 3 against a requirement of 10
    /// gives "3 / 10"; empty when the first player's statistics cannot be reached.
    /// </summary>
    public override string LockedText {
        get {
            if (GameController.instance.playerObjs == null) {
                return "";
            }
            if (GameController.instance.playerObjs.Length == 0) {
                return "";
            }
            if (GameController.instance.playerObjs[0] == null) {
                return "";
            }
            if (GameController.instance.playerObjs[0].User == null) {
                return "";
            }
            if (GameController.instance.playerObjs[0].User.saveData == null) {
                return "";
            }
            if (GameController.instance.playerObjs[0].User.saveData.globalStatistics == null) {
                return "";
            }
            return "" + GameController.instance.playerObjs[0].User.saveData.globalStatistics.matchCount + " / " + Globals.minQuickGamesRequiredToUnlockGameModes;
        }
    }
}
