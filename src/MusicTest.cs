/*
 * Starts an intro-loop track, sets the music volume setting to 1 every frame, and draws the time,
 * that value and the stored setting on screen.
 */
using UnityEngine;

public class MusicTest : MonoBehaviour
{
	public IntroloopAudio myIntroloopAudio;

	private float vol;

	private void Start()
	{
		IntroloopPlayer.Instance.Play(myIntroloopAudio);
	}

	private void Update()
	{
		vol = 1f;
		UnitySingleton<Settings>.instance.Set(Setting.MusicVolume, vol);
	}

	private void OnGUI()
	{
		GUILayout.Label(string.Empty + Time.time, new GUILayoutOption[0]);
		GUILayout.Label(string.Empty + vol, new GUILayoutOption[0]);
		GUILayout.Label(string.Empty + UnitySingleton<Settings>.instance.GetFloat(Setting.MusicVolume, true), new GUILayoutOption[0]);
	}
}
