// Stand-in for Introloop's IntroloopPlayer: a singleton that remembers the current track and its volume; plays no sound.
using UnityEngine;

public class IntroloopPlayer : MonoBehaviour
{
	static IntroloopPlayer instance;

	/// <summary>Created on first use, on its own GameObject (with IntroloopSettings) that survives scene loads.</summary>
	public static IntroloopPlayer Instance
	{
		get
		{
			if (instance == null)
			{
				var gameObject = new GameObject(IntroloopSettings.defaultGameObjectName);
				var settings = gameObject.AddComponent<IntroloopSettings>();
				instance = gameObject.AddComponent<IntroloopPlayer>();
				instance.introloopSettings = settings;
				DontDestroyOnLoad(gameObject);
			}
			return instance;
		}
	}

	public float volumeMultiplier = 1f;

	public IntroloopAudio currentAudio { get; private set; }

	public IntroloopSettings introloopSettings { get; private set; }

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		introloopSettings = GetComponent<IntroloopSettings>();
	}

	public void Play(IntroloopAudio audio)
	{
		currentAudio = audio;
	}
}
