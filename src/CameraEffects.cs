/*
 * This gathers the effect components of a game camera: on Awake it finds the shake component and
 * the bloom settings in the default post-processing profile. It lets GameCamera switch off shake
 * and the audio listener through DisableEffects. It also resets the camera to its parent's origin
 * through UpdatePosition and UpdateQuality.
 */
using UnityEngine.Rendering.PostProcessing;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraEffects : MonoBehaviour
{
    Camera camera;

    public AudioListener listener;
    public ShakeEffect shake;
    public PostProcessProfile defaultPostProcessingProfile;
    [Readonly]
    public Bloom bloom;

    public bool enableShake = false;

    void Awake()
    {
        camera = this.GetComponent<Camera>();
        LinkEffects();
    }

    void Start()
    {
        UpdatePosition();
    }

    [Button("Link Effects", 0, 255, 0)]
    public void LinkEffects()
    {
        if (!shake)
        {
            shake = GetComponent<ShakeEffect>();
        }

        if (defaultPostProcessingProfile != null && !bloom)
        {
            // Pulls the Bloom settings out of the profile; bloom stays null if the profile has
            // none.
            defaultPostProcessingProfile.TryGetSettings(out bloom);
        }
    }

    /**************Disable Functions***************/
    public void DisableEffects()
    {
        if (shake)
            shake.enabled = false;
        if (listener)
            listener.enabled = false;
    }

    public bool allowPositionUpdates = true;

    /*************Update Functions**************/
    public void UpdatePosition()
    {
        // When this is false, the transform is left to other code instead of being snapped back to
        // the parent's origin.
        if (!allowPositionUpdates)
        {
            return;
        }
        
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Quality updates currently only re-centre the camera on its parent.
    /// </summary>
    public void UpdateQuality()
    {
        UpdatePosition();
    }
}
