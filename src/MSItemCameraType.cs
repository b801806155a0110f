using UnityEngine;
using UnityEngine.UI;

public class MSItemCameraType : ManyScreenItem {
	public CategoryPreset cameraPreset;
	public override void Select() {
		base.Select();
		// Presets applied from the menu are applied with applyIsMenu set and the game is not quit.
		cameraPreset.Apply(0,withQuitGame:false,changable:GameModifierRow.Changable.AtMenuOnly, applyIsMenu: true);
	}
	public override string GetInformationBody() {
		return (string)cameraPreset.info.description_Loc;
	}
}
