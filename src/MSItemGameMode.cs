/*
 * Selecting applies the game preset and clears chosen mutator sets; info text shows the preset
 * description.
 */
using UnityEngine;
using UnityEngine.UI;

public class MSItemGameMode : ManyScreenItem {
	public GamePreset preset;
	public override void Select() {
		base.Select();
		preset.Apply(true);
		MutatorsUI.ClearAllMutatorSetsWhenSelectingAGameMode();
	}
	public override string GetInformationBody() {
		return (string)preset.info.description_Loc;
	}
}
