using UnityEngine;
using UnityEngine.UI;

public class MSItemCameraType : ManyScreenItem {
	public CategoryPreset cameraPreset;
	public override void Select() {
		base.Select();
		// Applied for player 0 at menu time, with the rows reset to default first and the column refreshed.
		cameraPreset.Apply(0,setDirectly:false,changeMode:GameModifierRow.Changable.AtMenuOnly, applyDefaultFirst: true);
	}
	public override string GetInformationBody() {
		return (string)cameraPreset.info.description_Loc;
	}
}
