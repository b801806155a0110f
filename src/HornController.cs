/*
 * Plays a horn for a human-controlled, living player while the horn button is held, using the clip
 * from the player's selected horn modifier. A press ends any earlier horn and starts a new
 * one-shot attached to the vehicle. A release hands the sound to a coroutine, which lets it play
 * for a minimum time and then cancels it with a short fade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PlayerObj))]
public class HornController : MonoBehaviour
{
    private const float HORN_VOLUME = 0.8f;

    public AnimationCurve fadeOut;
    private PlayerObj player;

    private TypedGameModifierRow<PlayerModifierHorn> hornRow;

    private bool hornPlaying = false;
    private CustomAudioOneShot currentHornSound;

    void Start()
    {
        player = GetComponent<PlayerObj>();
        // The modifier row is keyed by player number, so each player's horn choice is read
        // separately.
        hornRow = new TypedGameModifierRow<PlayerModifierHorn>(player.playerNumber);
    }

    void Update()
    {
        if (!player.playerIsHuman)
            return;

        if (player.isAlive)
        {
            bool pressed = false;
            bool released = false;

            // Without a device, both flags stay false, so nothing starts or stops.
            if (player.Device)
            {
                VehicleActionSet vehicle = player.Device.bindingsVehicle;

                pressed = vehicle.Horn.WasPressed;
                released = vehicle.Horn.WasReleased;
            }

            if (pressed)
            {
                StartHorn();
            }

            if (hornPlaying)
            {
                if (released)
                {
                    StopHorn();
                }
            }
        }
    }
    
    private AudioClip GetHorn()
    {
        return hornRow.selected.GetClip();
    }
    
    private void StartHorn()
    {
        AudioClip clip = GetHorn();
        if (clip != null)
        {
            // Ending the previous sound first keeps rapid presses from stacking horns.
            StopHorn();

            // Pitch varies between 0.975 and 1.025 so that repeated honks do not sound identical.
            currentHornSound = AudioManager.instance.PlayOneShot(clip, HORN_VOLUME, UnityEngine.Random.Range(0.975f, 1.025f));
            // Parenting with worldPositionStays false and a zero local position makes the sound
            // follow the vehicle.
            currentHornSound.transform.SetParent(transform, false);
            currentHornSound.transform.localPosition = Vector3.zero;

            hornPlaying = true;
        }
    }

    private void StopHorn()
    {
        // The wait is the shorter of the horn's minimum play time and the clip length. For
        // example, a 0.5 s minimum with a 0.3 s clip waits 0.3 s.
        if (currentHornSound != null && currentHornSound.audioSource != null && currentHornSound.audioSource.clip != null)
            StartCoroutine(OnlyDestroyAfterAMinimumAmountOfTimePlaying(currentHornSound, Mathf.Min(hornRow.selected.minimumTimeToPlayHornFor, currentHornSound.audioSource.clip.length)));
    }

    private System.Collections.IEnumerator OnlyDestroyAfterAMinimumAmountOfTimePlaying(CustomAudioOneShot sound, float minTime = 0.3f)
    {
        // Checks once per frame until playback reaches minTime or the sound or its source is gone.
        while (sound != null && sound.audioSource != null && sound.audioSource.time < minTime)
            yield return new WaitForEndOfFrame();

        if (sound != null)
        {
            CustomAudioOneShot.CancelOneShot(sound, 0.1f);
            sound = null;
        }
    }
}
