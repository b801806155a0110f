/*
 * Shows a tutorial overlay from the Display coroutine, which blurs the game, offers a single
 * Select action on the status bar and zooms the canvas open. It then waits for Update to set
 * inputRecieved, reverses those steps and zooms closed. Child renderers are switched on only when
 * the zoom-in finishes and switched off again when the zoom-out finishes. The static shouldDisplay
 * gates Display, and showTutorialScreenOnlyOnce clears it after the first showing.
 */
using UnityEngine;
using System.Collections;

public class TutorialScreen : MonoBehaviour {
	public static TutorialScreen instance;

	[HideInInspector]
	public CanvasZoomer zoomer;
	
	[HideInInspector]
	public bool open = false;
	
	Canvas canvas;
	
	bool inputRecieved = false;
	

	void Awake() {
		instance = this;
		canvas = GetComponent<Canvas>();
		zoomer = GetComponent<CanvasZoomer>();
		zoomer.Init();
		canvas.enabled = false;
		shouldDisplay = false;
		
		if (!Globals.showTutorials) {
			SetSpritesEnabled(false);
		}
	}
	
	static bool shouldDisplay = false;

	public IEnumerator Display() {
		// After the first round the coroutine ends at once without touching blur or the status
		// bar.
		if (!shouldDisplay || GameController.instance.round > 1)
			yield break;
		
		Animator anim = GetComponent<Animator>();
		
		GameController.instance.Blur = true;
		
		UnitySingleton<StatusBar>.instance.SetActions(new ActionButton[] {
			new ActionButton(Platform.MenuActionSet.Select, UnitySingleton<StatusBar>.instance.continueText, UnitySingleton<StatusBar>.instance.startGame)
		});
		
		if (Globals.showTutorialScreenOnlyOnce) shouldDisplay = false;
		
		open = true;
		inputRecieved = false;

        zoomer.Open(false, () => { SetSpritesEnabled(true); });

		// Polls once per frame until Update registers a Select press or a left mouse click.
		while (!inputRecieved)
			yield return new WaitForEndOfFrame();
		
		UnitySingleton<MenuSoundHooks>.instance.ExitDialog(false);
		
		inputRecieved = false;
		GameController.instance.Blur = false;
		open = false;


        zoomer.Close(false, true, () => { SetSpritesEnabled(false); });
    }

    void SetSpritesEnabled(bool enabled)
    {
        foreach (var renderer in GetComponentsInChildren<Renderer>())
        {
            renderer.enabled = enabled;
        }
    }

    void Update ()
	{

        // Input is ignored while the zoom is animating, so a press during the opening animation
        // does not dismiss the screen.
        if (canvas.enabled && !zoomer.animating)
		{
			if (Platform.MenuActionSet.Select.WasPressed || Input.GetMouseButtonDown(0))
				inputRecieved = true;
		}
	}

}
