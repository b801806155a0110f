/*
 * A list entry that shows a track's name in upper case and pushes that track into the pre-game
 * track row when selected. It mirrors a stored focus flag onto an outline only when
 * UpdateVisualReperesentation runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelListItem : MonoBehaviour {

    WorldModifierTrackDesign track;

    public Text name;
    public Image logo;

    public Image focusOutline;
    bool focus;

    public void Init(WorldModifierTrackDesign track) {
        this.track = track;
        this.name.text = ((string)track.info.name).ToUpper();
    }

    public void Select() {
        UnitySingleton<PreGameSettingsCanvas>.instance.trackRow.SetSelectionsToModifier(track, GameModifierRow.Changable.AtMenuOnly);
    }

    public void Focus(bool focus) {
        // This only records the flag, and the outline changes on the next visual update call.
        this.focus = focus;
    }

    public void UpdateVisualReperesentation() {
            focusOutline.enabled = focus;
    }

}
