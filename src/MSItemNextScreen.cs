/*
 * Menu button that moves the current ManyScreensCanvas on to its next screen when selected and
 * shows its description string as the information text.
 */
using UnityEngine;
using UnityEngine.UI;


public class MSItemNextScreen : ManyScreenItem {

    public string description;
    public Image focusImage;

    public override void Select() {
        base.Select();

        ManyScreensCanvas.CurrentScreen.GoToNextScreen(false);
    }
    public override void Focus() {
        base.Focus();
        focusImage.enabled = true;
    }
    public override void UnFocus() {
        base.UnFocus();
        focusImage.enabled = false;
    }
    public override string GetInformationBody() {
        return description;
    }
}
