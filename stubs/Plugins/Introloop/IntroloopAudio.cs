// Stand-in for Introloop's IntroloopAudio asset: a music track; Play/PlayFade hand it to IntroloopPlayer.
using UnityEngine;

public class IntroloopAudio : ScriptableObject
{
	public AudioClip audioClip;

	float volume = 1f;

	/// <summary>The track's own volume, apart from the player's volumeMultiplier; a change is logged (there is no sound to hear).</summary>
	public float Volume
	{
		get { return volume; }
		set
		{
			if (value != volume)
			{
				Debug.Log("Introloop: " + name + " volume " + value);
			}
			volume = value;
		}
	}

	public float ClipLength
	{
		get { return audioClip != null ? audioClip.length : 0f; }
	}

	public void Play()
	{
		IntroloopPlayer.Instance.Play(this);
	}

	/// <summary>No sound here, so the fade is not timed: the track becomes current at once.</summary>
	public void PlayFade(float fadeLengthSeconds)
	{
		IntroloopPlayer.Instance.Play(this);
	}
}
