using System.Collections;
using UnityEngine;

public static class AudioUtils
{
	public static float RandomExplosionPitch()
	{
		return Random.Range(0.95f, 1.05f);
	}

	/// <summary>
	/// Plays one random clip from the array. Returns null for a null or empty array, or whatever
	/// Play returns.
	/// </summary>
	public static CustomAudioOneShot Play(this AudioClip[] clips, AudioSource sourceToUse = null, float volume = 1f, float pitch = 1f, bool useCustomOneShot = false)
	{
		AudioClip clip = clips.GetClip();
		if (clip == null)
		{
			return null;
		}
		return AudioManager.instance.Play(clip, volume, pitch, sourceToUse, useCustomOneShot);
	}

	public static CustomAudioOneShot PlayOnDualShock(this AudioClip[] clips, PlayerObj ball, float volume = 1f, float pitch = 1f, int priority = 0, bool useCustomOneShot = false)
	{
		AudioClip clip = clips.GetClip();
		if (clip == null)
		{
			return null;
		}
		// The player number becomes the pad, which PlayOnDualShock wraps to 0 to 3.
		return AudioManager.instance.PlayOnDualShock(clip, ball.playerNumber, volume, pitch, priority, useCustomOneShot, true);
	}

	public static CustomAudioOneShot PlayOnDualShockAndSpeakers(this AudioClip[] clips, PlayerObj ball, AudioSource sourceToUse = null, float volume = 1f, float pitch = 1f, int priority = 0, bool useCustomOneShot = false)
	{
		return clips.PlayOnDualShockAndSpeakers(ball.playerNumber, sourceToUse, volume, pitch, priority, useCustomOneShot);
	}

	public static CustomAudioOneShot PlayOnDualShockAndSpeakers(this AudioClip[] clips, int padNumber, AudioSource sourceToUse = null, float volume = 1f, float pitch = 1f, int priority = 0, bool useCustomOneShot = false)
	{
		AudioClip clip = clips.GetClip();
		if (clip == null)
		{
			return null;
		}
		return AudioManager.instance.PlayOnDualShockAndSpeakers(clip, padNumber, volume, pitch, priority, sourceToUse, useCustomOneShot);
	}

	public static AudioClip GetClip(this AudioClip[] clips)
	{
		if (clips == null)
		{
			return null;
		}
		if (clips.Length == 0)
		{
			return null;
		}
		// The integer Range excludes its upper bound, so every index from 0 to Length-1 can be
		// chosen.
		return clips[Random.Range(0, clips.Length)];
	}

	public static IntroloopAudio Play(this IntroloopAudio[] tracks, IntroloopAudio trackToPlayOnceComplete = null)
	{
		IntroloopAudio track = tracks.GetTrack();
		if (track == null)
		{
			return null;
		}
		// If the chosen track is already playing, it is left running rather than restarted.
		if (IntroloopPlayer.Instance.currentAudio == track)
		{
			return track;
		}
		track.Play();
		if (trackToPlayOnceComplete != null)
		{
			// The coroutine runs on GameController, so it keeps running independently of any
			// caller object.
			GameController.instance.StartCoroutine(PlayTrackAfterOther(track, trackToPlayOnceComplete, 0f));
		}
		return track;
	}

	/// <summary>
	/// Fades in a random track from the array. If trackToPlayOnceComplete is set, that track fades
	/// in as this one nears its end.
	/// </summary>
	public static IntroloopAudio PlayFade(this IntroloopAudio[] tracks, float fadeTimeInSeconds, IntroloopAudio trackToPlayOnceComplete = null, float fadeTimeInSecondsForNextTrack = -1f)
	{
		IntroloopAudio track = tracks.GetTrack();
		if (track == null)
		{
			return null;
		}
		if (IntroloopPlayer.Instance.currentAudio == track)
		{
			return track;
		}
		track.PlayFade(fadeTimeInSeconds);
		if (trackToPlayOnceComplete != null)
		{
			GameController.instance.StartCoroutine(PlayTrackAfterOther(track, trackToPlayOnceComplete, fadeTimeInSeconds));
		}
		return track;
	}

	public static IntroloopAudio GetTrack(this IntroloopAudio[] tracks)
	{
		if (tracks == null)
		{
			return null;
		}
		if (tracks.Length == 0)
		{
			return null;
		}
		return tracks[Random.Range(0, tracks.Length)];
	}

	private static IEnumerator PlayTrackAfterOther(IntroloopAudio firstTrack, IntroloopAudio trackToPlayNext, float fadeTimeInSeconds = 0f)
	{
		// The next track starts one fade length before the first ends. For example, a 60 s clip
		// with a 5 s fade hands over at 55 s.
		yield return new WaitForSeconds(firstTrack.ClipLength - fadeTimeInSeconds);
		trackToPlayNext.PlayFade(fadeTimeInSeconds);
		yield break;
	}
}
