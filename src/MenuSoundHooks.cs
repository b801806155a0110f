using UnityEngine;

/// <summary>
/// a bunch of functions for hooking up the button presses to various sounds
/// </summary>
public class MenuSoundHooks : UnitySingleton<MenuSoundHooks> {

	/// <summary>
	/// Every menu sound goes through here to the interface channel of AudioManager.
	/// </summary>
	void PlayMenuSound(AudioClip c) {
		AudioManager.instance.PlayInterfaceSound(c, 0);
	}

	void SolsarioIsLazy2() {

	}

	void Log(string log) {
	}

	/// <summary>
	/// The flag parameters are accepted but ignored, so every variant gives the same sound and
	/// rumble.
	/// </summary>
	public void Select(bool mainMenuItem = false) {
		PlayMenuSound(AudioManager.instance.SelectClip);
		Platform.MasterDevice.AddRumble();
	}
	public void Back() {
		PlayMenuSound(AudioManager.instance.BackClip);
		Platform.MasterDevice.AddRumble();
	}
	public void Navigate(bool loopAround = false, bool navigationFailed = false, bool categoryChange = false, bool rowChange = false, bool goDeeperButtonHighlighted = false) {
		PlayMenuSound(AudioManager.instance.MenuMove);
		Platform.MasterDevice.AddRumble();
	}
	public void SelectCustomizeScreenOption(bool alreadySelected = false, bool perPlayer = false, bool categoryPreset = false, bool random = false) {
		PlayMenuSound(AudioManager.instance.SelectClip);
		Platform.MasterDevice.AddRumble();
	}
	public void EnterGame() {
		PlayMenuSound(AudioManager.instance.StartClip);
		Platform.MasterDevice.AddRumble();
	}
	public void EnterTitle() {

	}
	/// <summary>
	/// MenuIn and MenuOut use the same clips as entering and leaving deep customization.
	/// </summary>
	public void MenuIn() {
		PlayMenuSound(AudioManager.instance.DownLevel);
	}
	public void MenuOut() {
		PlayMenuSound(AudioManager.instance.UpLevel);
	}

	/// <summary>
	/// sound of customisation depths
	/// </summary>
	public void EnteredDeepCustomization() {
		PlayMenuSound(AudioManager.instance.DownLevel);
	}

	/// <summary>
	/// sound of customisation depths
	/// </summary>
	public void ExittedDeepCustomization() {
		PlayMenuSound(AudioManager.instance.UpLevel);
	}

	/// <summary>
	/// opened submenu
	/// </summary>
	public void EnterDialog() {
	}
	/// <summary>
	/// closed submenu
	/// with cancel = true if back button
	/// otherwise close because OK
	/// </summary>
	/// <param name="cancelled"></param>
	public void ExitDialog(bool cancelled = false) {
		PlayMenuSound(AudioManager.instance.SelectClip);
		//sound of side menu disappears
	}
}
