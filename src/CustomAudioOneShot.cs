/*
 * Self-destroying one-shot sound: 0.1 s after Start it schedules its own destruction for one
 * second after the clip's length, or at once if there is no clip, and it plays only when
 * playOnDualShockPad is -1. Cancel acts only once, stopping at once for a zero fade or otherwise
 * fading the volume linearly and then destroying.
 */
using UnityEngine;
using System.Collections;

public class CustomAudioOneShot : MonoBehaviour {
	public AudioSource audioSource;
	
	public int playOnDualShockPad = -1;
	public float Length {
		get {
			return Clip.length;
		}
	}
	public bool IsPlaying {
		get {
			return Source.isPlaying;
		}
	}
	public AudioClip Clip {
		get {
			return Source.clip;
		}
	}
	public AudioSource Source {
		get { return audioSource; }
	}
	bool alreadyCancelled;
	
	void Start() {
		StartCoroutine(BeginPlay());
	}
	
	IEnumerator BeginPlay() {
		yield return new WaitForSeconds(0.1f);
		
		if (audioSource.clip == null) {
			Destroy(gameObject);
		} else {
			Destroy(gameObject, audioSource.clip.length + 1);
		}
		
		if (playOnDualShockPad == -1) {
			audioSource.Play();
		}
	}
	
	public void Cancel(float fadeOutTime = 0) {
		if (alreadyCancelled) {
			return;
		}
		alreadyCancelled = true;
		
		if (fadeOutTime == 0) {
			audioSource.Stop();
		} else {
			StartCoroutine(FadeOutFor(fadeOutTime));
		}
	}
	
	IEnumerator FadeOutFor(float seconds) {
		// The rate comes from the starting volume, so 0.8 over 2 s drops by 0.4 per second and
		// reaches zero on time.
		float fadeRate = audioSource.volume / seconds;
		
		while (audioSource.volume > 0) {
			audioSource.volume -= fadeRate * Time.deltaTime;
			if(audioSource == null) {
				break;//destroyed already most probably
			}
			yield return new WaitForEndOfFrame();
		} 
		
		Destroy(gameObject);
	}
	
	public static void CancelOneShot(CustomAudioOneShot custom, float fadeOutTime = 0) {
		if (custom == null) {
			return;
		}
		custom.Cancel(fadeOutTime);
	}
}
