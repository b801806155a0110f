/*
 * Track button whose icon comes from the assigned track at Start; selecting it makes that track
 * current and applies it.
 */
using UnityEngine;
using UnityEngine.UI;


public class MSItemTrack : ManyScreenItem {

    public GameTrack track;

    public override void Start() {
        base.Start();

        image.sprite = track.icon;
    }

    public override void Select() {
        base.Select();
        GameTrack.currentTrack = track;
        track.Apply();
    }

    public override string GetInformationBody() {
        return track.menuDescription;
    }
}
