using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Central sound player with a single static instance set in Awake. Effects, controller sounds and
/// music volumes all come from settings.
/// </summary>
public class AudioManager : IListenToMainGameEvents
{
    public static AudioManager instance;
    /// <summary>
    /// The check in Play uses &gt;, so up to 11 clips start in one frame. The static counter is
    /// shared by all instances and reset in LateUpdate.
    /// </summary>
    public const int MAX_CLIPS_PER_FRAME = 10;
    public float randomisePitchRangeOfNextSound;
    private float masterVolume;
    private float sfxVolume;
    private float musicVolume;
    private float controllerVolume;
    public AudioClip[] groundCollisionClips;
    public AudioClip[] ballCollisionClips;
    public AudioClip[] bouncyCollisionClips;
    public AudioClip[] wallCollisionClips;
    public AudioClip[] hitClips;
    public AudioClip[] hitInMidAirClips;
    public AudioClip[] hitUnderWaterClips;
    public AudioClip[] mineHitClips;
    public AudioClip[] mineHitAndDestroyClips;
    public AudioClip[] mineBeepClips;
    public AudioClip[] fireworksClips;
    public AudioClip[] blackholeMineEnterClips;
    public AudioClip[] forcefieldMineEnterClips;
    public AudioClip[] turboClips;
    public AudioClip[] afterTouchClips;
    public AudioClip[] forcefieldClips;
    public AudioClip[] flapClips;
    public AudioClip[] stopInMidAirClips;
    public AudioClip[] controllerMineDropClips;
    public AudioClip[] mineDropClips;
    public AudioClip[] forcefieldMineDropClips;
    public AudioClip[] blackholeMineDropClips;
    public AudioClip[] stickPowerupClips;
    public AudioClip[] drillSoundClips;
    public AudioClip[] ratKingClips;
    public AudioClip[] waterEntrySoundClips;
    public AudioClip[] waterExitSoundClips;
    public AudioClip[] afterDeathShockwaveClips;
    public AudioClip[] afterDeathPlaceClips;
    public AudioClip[] powerupCooldownClips;
    public AudioClip[] powerupOutOfUsesClips;
    public AudioClip[] controllerPositiveClips;
    public AudioClip[] controllerNegativeClips;
    public AudioClip[] shootAgainClips;
    public AudioClip[] ballSunkClips;
    public AudioClip[] ballDyingClips;
    public AudioClip[] checkpointsPositiveClips;
    public AudioClip[] checkpointsNegativeClips;
    public AudioClip[] coinPositiveClips;
    public AudioClip[] coinNegativeClips;
    public AudioClip[] junkDropClips;
    public AudioClip[] dropFromTopClips;
    public AudioClip startBeep3;
    public AudioClip startBeep2;
    public AudioClip startBeep1;
    public AudioClip endBeepSlow;
    public AudioClip endBeepFast;
    public AudioClip buzzerClip;
    public AudioClip cheerClip;
    public AudioClip joinClip;
    public AudioClip leaveClip;
    public IntroloopAudio[] titleScreenTracks;
    public IntroloopAudio[] gameTracks;
    public AudioClip[] roundVictoryTracks;
    public AudioClip[] matchVictoryTracks;
    public AudioClip UpLevel;
    public AudioClip DownLevel;
    public AudioClip MenuMove;
    public AudioClip SelectClip;
    public AudioClip BackClip;
    public AudioClip StartClip;
    public AudioSource gameSoundsAudioSource;
    public AudioSource interfaceAudioSource;
    public bool playedCursor;
    public float currentTime;
    public AudioSource[] controllerSources;
    private int[] controllerAudioPriorities;
    public bool ambientPlaying;
    public GameObject customOneShotPrefab;
    private static int clipsPlayedThisFrame;

    private void Awake()
    {
        instance = this;
        // The priorities array matches controllerSources in length. The loop fills sources from
        // the ControllerSources children, so there must not be more children than array slots.
        controllerAudioPriorities = new int[controllerSources.Length];
        Transform transform = base.transform.Find("ControllerSources");
        for (int i = 0; i < transform.childCount; i++)
        {
            controllerSources[i] = transform.GetChild(i).GetComponent<AudioSource>();
        }
    }

    private void Start()
    {
        StartMenuMusic();
    }

    public void StartMenuMusic()
    {
        AudioUtils.PlayFade(titleScreenTracks, 5f, null);
    }

    public void PlayVictoryMusic()
    {
        DipGameMusicForTrack(matchVictoryTracks, 0.5f, 2f, 0.5f);
    }

    public override void OnMatchStart()
    {
        base.OnMatchStart();
        AudioUtils.PlayFade(gameTracks, 5f, null);
    }

    public override void OnRoundEnd()
    {
        base.OnRoundEnd();
        if (GameController.instance.roundWasCancelled)
        {
            return;
        }
        DipGameMusicForTrack(roundVictoryTracks, 0.5f, 2f, 0.2f);
    }

    private void FixedUpdate()
    {
        // Clears playedCursor once more than 0.5 s has passed, so cursor sounds are throttled to
        // one per half second.
        if (currentTime > 0.5f && playedCursor)
        {
            playedCursor = false;
            currentTime = 0f;
        }
        currentTime += Time.deltaTime;
    }

    /// <summary>
    /// Settings store 0 to 100 and are scaled to 0 to 1 before being multiplied by master. For
    /// example, master 80 and music 50 give 0.4.
    /// </summary>
    public float MusicVolume
    {
        get
        {
            return masterVolume * musicVolume;
        }
    }

    public float SfxVolume
    {
        get
        {
            return masterVolume * sfxVolume;
        }
    }

    public float ControllerVolume
    {
        get
        {
            return masterVolume * controllerVolume;
        }
    }

    private void Update()
    {
        // Read every frame so volume changes apply immediately.
        masterVolume = (float)UnitySingleton<Settings>.instance.GetInt(Setting.MasterVolume, true) / 100f;
        musicVolume = (float)UnitySingleton<Settings>.instance.GetInt(Setting.MusicVolume, true) / 100f;
        sfxVolume = (float)UnitySingleton<Settings>.instance.GetInt(Setting.SfxVolume, true) / 100f;
        controllerVolume = (float)UnitySingleton<Settings>.instance.GetInt(Setting.ControllerSoundsVolume, true) / 100f;
        // The music's own volume, apart from the multiplier that ducking fades.
        if (IntroloopPlayer.Instance.currentAudio != null)
            IntroloopPlayer.Instance.currentAudio.Volume = MusicVolume;
        for (int i = 0; i < controllerSources.Length; i++)
        {
            // An idle source has its priority reset to 0, so any new sound may take it.
            if (!controllerSources[i].isPlaying)
            {
                controllerAudioPriorities[i] = 0;
            }
        }
    }

    public CustomAudioOneShot PlayOneShot(AudioClip clip, float volume = 1f, float pitch = 1f)
    {
        return Play(clip, volume, pitch, null, true);
    }

    public CustomAudioOneShot Play(AudioClip clip, float volume = 1f, float pitch = 1f, AudioSource sourceToUse = null, bool useCustomOneShot = false)
    {
        // The one-shot pitch range is used up before the frame cap is checked, so a dropped sound
        // still consumes it.
        pitch = GetRandomisedPitch(pitch);
        if (clipsPlayedThisFrame > AudioManager.MAX_CLIPS_PER_FRAME)
        {
            return null;
        }
        if (sourceToUse == null)
        {
            sourceToUse = gameSoundsAudioSource;
        }
        // Null is returned unless a custom one-shot is made, and also when the frame cap is hit.
        // Callers must handle null.
        CustomAudioOneShot result = null;
        if (useCustomOneShot)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(customOneShotPrefab);
            result = gameObject.GetComponent<CustomAudioOneShot>();
            // For custom one-shots only the clip is assigned here. Starting playback is left to
            // CustomAudioOneShot.
            sourceToUse = result.audioSource;
            sourceToUse.clip = clip;
        }
        sourceToUse.volume = volume * SfxVolume;
        sourceToUse.pitch = pitch;
        if (!useCustomOneShot)
        {
            sourceToUse.PlayOneShot(clip);
        }
        clipsPlayedThisFrame++;
        return result;
    }

    public CustomAudioOneShot PlayOnDualShockAndSpeakers(AudioClip clip, int pad, float volume = 1f, float pitch = 1f, int priority = 0, AudioSource sourceToUse = null, bool useCustomOneShot = false)
    {
        // The range is cleared on this read, so the nested Play does not randomise the pitch a
        // second time.
        pitch = GetRandomisedPitch(pitch);

        CustomAudioOneShot result = Play(clip, volume, pitch, sourceToUse, useCustomOneShot);
        // In player controlled mode play the sound over the DualShock as well 
        if (GameController.instance.playerObjs[pad].playerIsHuman == true)
        {
            PlayOnDualShock(clip, pad, volume, pitch, priority, useCustomOneShot, playInEditor: false);
        }
        return result;
    }

    public CustomAudioOneShot PlayOnDualShock(AudioClip clip, int pad, float volume = 1f, float pitch = 1f, int priority = 0, bool useCustomOneShot = false, bool playInEditor = true)
    {
        pitch = GetRandomisedPitch(pitch);
        // The pad wraps to 0 to 3, for example pad 5 becomes 1.
        pad %= 4;
        CustomAudioOneShot result = null;
        if (playInEditor)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(customOneShotPrefab);
            result = gameObject.GetComponent<CustomAudioOneShot>();
            AudioSource audioSource = result.audioSource;
            audioSource.clip = clip;
            // Volume is clamped before the controller level is applied. For example, 1 becomes
            // 0.75, then 0.75 × ControllerVolume.
            audioSource.volume = Mathf.Clamp(volume, 0.3f, 0.75f);
            audioSource.volume *= ControllerVolume;
            audioSource.pitch = pitch;
        }
        return result;
    }

    /// <summary>
    /// Applies a one-shot random offset of ±range, then clears it so only the next sound is
    /// affected.
    /// </summary>
    private float GetRandomisedPitch(float inputPitchValue)
    {
        float num = randomisePitchRangeOfNextSound;
        randomisePitchRangeOfNextSound = 0f;
        if (num == 0f)
        {
            return inputPitchValue;
        }
        return inputPitchValue + UnityEngine.Random.Range(-num, num);
    }

    /// <summary>
    /// Affects only the next pitched play. The range is consumed on read.
    /// </summary>
    public void SetToRandomisePitchOfNextSound(float range = 0.1f)
    {
        randomisePitchRangeOfNextSound = range;
    }

    public void PlayInterfaceSound(AudioClip clip, int pad)
    {
        interfaceAudioSource.PlayOneShot(clip, SfxVolume);
    }

    public void PlayJoin(int pad)
    {
        interfaceAudioSource.PlayOneShot(joinClip);
    }

    public void PlayLeave(int pad)
    {
        interfaceAudioSource.PlayOneShot(leaveClip, SfxVolume);
    }

    public void PlayFireworks(int audioIndex)
    {
        float pitch = UnityEngine.Random.Range(0.9f, 1.8f);
        float volume = UnityEngine.Random.Range(0.2f, 0.7f);
        Play(fireworksClips[UnityEngine.Random.Range(0, fireworksClips.Length - 1)], volume, pitch);
    }

    public void PlayStartBeep(int i)
    {
        // Values of 1 and above all use the same short beep. 0 plays the final beep louder, at 0.8
        // instead of 0.6.
        gameSoundsAudioSource.clip = startBeep2;
        gameSoundsAudioSource.pitch = 1f;
        if (i >= 3)
        {
            gameSoundsAudioSource.PlayOneShot(startBeep2, 0.6f * SfxVolume);
        }
        if (i == 2)
        {
            gameSoundsAudioSource.PlayOneShot(startBeep2, 0.6f * SfxVolume);
        }
        if (i == 1)
        {
            gameSoundsAudioSource.PlayOneShot(startBeep2, 0.6f * SfxVolume);
        }
        if (i == 0)
        {
            gameSoundsAudioSource.PlayOneShot(startBeep1, 0.8f * SfxVolume);
        }
    }

    public void PlayEndBeep(bool fast, float v = 1f, float p = 1f)
    {
        if (!fast)
        {
            Play(endBeepSlow, v, p);
        }
        else
        {
            Play(endBeepFast, v, p);
        }
    }

    public void PlayNotification(PlayerObj ball, bool positive, AudioClip[] overrideSource = null)
    {
        AudioClip[] source = overrideSource != null ? overrideSource : ((!positive) ? controllerNegativeClips : controllerPositiveClips);
        source.PlayOnDualShock(ball);
    }

    public void DipGameMusicForTrack(AudioClip[] source, float fadeToLevel = 0.5f, float fadeSpeed = 2f, float volume = 1f, float pitch = 1f)
    {
        StartCoroutine(DipGameMusicForTrackRoutine(source, fadeToLevel, fadeSpeed, volume, pitch));
    }

    /// <summary>
    /// Ducks the Introloop music while a jingle plays: the multiplier fades at fadeSpeed per second
    /// down to fadeToLevel, holds there, then rises back to 1. With speed 2, going from 1 to 0.5
    /// takes 0.25 s.
    /// </summary>
    private IEnumerator DipGameMusicForTrackRoutine(AudioClip[] source, float fadeToLevel = 0.5f, float fadeSpeed = 2f, float volume = 1f, float pitch = 1f)
    {
        CustomAudioOneShot sound = AudioUtils.Play(source, null, volume, pitch, true);

        // Skip audio ducking if there is no valid audio source
        if (sound == null) {
            Debug.LogError("Could not find the sound source!");
            yield break;
        }

        // Restoring starts one second before the jingle ends, so the music is back up as the
        // jingle finishes.
        float clipLength = sound.Length - 1f;
        float startTime = Time.time;
        float v = IntroloopPlayer.Instance.volumeMultiplier;

        // do-while runs at least one frame even when clipLength is zero or less. Time.time follows
        // timeScale.
        do
        {
            v -= Time.deltaTime * fadeSpeed;
            v = Mathf.Clamp(v, fadeToLevel, 1f);
            IntroloopPlayer.Instance.volumeMultiplier = v;
            yield return new WaitForEndOfFrame();
        }
        while (Time.time - startTime < clipLength);

        do
        {
            v += Time.deltaTime * fadeSpeed;
            v = Mathf.Clamp(v, fadeToLevel, 1f);
            IntroloopPlayer.Instance.volumeMultiplier = v;
            yield return new WaitForEndOfFrame();
        }
        while (v < 1f);

        // Snaps to exactly 1 in case clamping or float drift left it slightly off.
        IntroloopPlayer.Instance.volumeMultiplier = 1f;
        yield break;
    }

    private void LateUpdate()
    {
        // Runs after every Update that could play a sound, so the per-frame cap counts one whole
        // frame.
        clipsPlayedThisFrame = 0;
    }
}
