// Stand-in for Unity's AudioSource, AudioClip, AudioListener and UnityEngine.Audio mixers: remember what plays and for how long; no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum AudioSourceCurveType { CustomRolloff, SpatialBlend, ReverbZoneMix, Spread }

	public sealed class AudioClip : Object
	{
		float[] m_Data = new float[0];
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_Data = new float[lengthSamples * channels] };
		}
		public bool SetData(float[] data, int offsetSamples) { System.Array.Copy(data, 0, m_Data, offsetSamples * channels, System.Math.Min(data.Length, m_Data.Length - offsetSamples * channels)); return true; }
		public bool GetData(float[] data, int offsetSamples) { System.Array.Copy(m_Data, offsetSamples * channels, data, 0, System.Math.Min(data.Length, m_Data.Length - offsetSamples * channels)); return true; }
	}

	public sealed class AudioSource : Behaviour
	{
		[System.NonSerialized] bool m_Used, m_Playing, m_Paused;
		[System.NonSerialized] float m_StartedAt, m_PausedAt, m_OneShotEnd;
		AudioClip m_Clip;
		readonly Dictionary<AudioSourceCurveType, AnimationCurve> m_Curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { m_Curves[type] = curve; }
		public AnimationCurve GetCustomCurve(AudioSourceCurveType type) { AnimationCurve c; return m_Curves.TryGetValue(type, out c) ? c : null; }

		static float Now { get { return Time.unscaledTime; } }
		float Length { get { return m_Clip != null ? m_Clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f) : 0f; } }
		void AutoPlay()
		{
			// playOnAwake: a source with a clip on an active object is playing from the start.
			if (!m_Used && playOnAwake && m_Clip != null && enabled && gameObject != null && gameObject.activeInHierarchy) Play();
		}

		// A clip plays for its length (divided by the pitch) unless it loops; no clip, nothing plays.
		public bool isPlaying
		{
			get
			{
				AutoPlay();
				if (Now < m_OneShotEnd) return true;
				if (!m_Playing || m_Paused || m_Clip == null) return false;
				return loop || Now - m_StartedAt < Length;
			}
		}
		public float time
		{
			get { AutoPlay(); if (!m_Playing || m_Clip == null || m_Clip.length <= 0) return 0f; float t = ((m_Paused ? m_PausedAt : Now) - m_StartedAt) * Mathf.Abs(pitch); return loop ? t % m_Clip.length : Mathf.Min(t, m_Clip.length); }
			set { m_StartedAt = (m_Paused ? m_PausedAt : Now) - value / Mathf.Max(Mathf.Abs(pitch), 0.01f); }
		}

		public void Play() { m_Used = true; m_Playing = true; m_Paused = false; m_StartedAt = Now; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			m_Used = true;
			m_OneShotEnd = Mathf.Max(m_OneShotEnd, Now + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
		}
		public void Stop() { m_Used = true; m_Playing = false; m_Paused = false; m_OneShotEnd = 0f; }
		public void Pause() { if (m_Playing && !m_Paused) { m_Paused = true; m_PausedAt = Now; } }
		public void UnPause() { if (m_Paused) { m_Paused = false; m_StartedAt += Now - m_PausedAt; } }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		/// <summary>
		/// Only stored: sources keep their timing while paused, whereas Unity pauses all sources
		/// when this is set.
		/// </summary>
		public static bool pause { get; set; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
		/// <summary>
		/// This accepts any name and returns true, while Unity returns false for a parameter that
		/// is not exposed. GetFloat here fails for names never set, where Unity reads any exposed
		/// parameter.
		/// </summary>
		public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; set; }
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer { get; set; }
		/// <summary>
		/// This is empty, so the mixer's values stay unchanged, whereas Unity blends the mixer to
		/// this snapshot over timeToReach seconds.
		/// </summary>
		public void TransitionTo(float timeToReach) { }
	}
}
