/*
 * Sizes a minimap image to the screen's aspect ratio and drives a separate camera that copies the
 * fixed game camera every frame. The camera is only enabled while a round or its intro is running,
 * split-screen is active and the game style is not Battle. At each round start the image is moved
 * under one of two pivots, chosen by whether one player or several are playing. Start must run
 * before Update, because Update reads the RawImage that Start fetches.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMap : IListenToMainGameEvents
{
    public Camera miniCam;
    public RectTransform centerPivot;
    public RectTransform singlePlayerPivot;
	
    RawImage image;

    void Start()
    {
        image = GetComponent<RawImage>();
        // The image's height is kept as set, and its width is recomputed from the screen ratio;
        // for example, a height of 200 on a 1920x1080 screen gives a width of about 355.6.
        var sizeDelta = (image.transform as RectTransform).sizeDelta;
        var aspectRatio = (float)Screen.width / Screen.height;
        sizeDelta.x = sizeDelta.y * aspectRatio;
        (image.transform as RectTransform).sizeDelta = sizeDelta;

        // The image's texture is treated as a RenderTexture and resized to the new image size,
        // with the float size cut down to whole pixels (355.6 becomes 355).
        var renderTexture = image.texture as RenderTexture;
        renderTexture.width = (int)sizeDelta.x;
        renderTexture.height = (int)sizeDelta.y;
    }

    /// <summary>
    /// The minimap is wanted only in split-screen and never in the Battle style.
    /// </summary>
    private bool shouldDisplay
    {
        get
        {
            return GameEventSingleton<CameraController>.instance.currentType == GameCamera.Type.SplitScreen && !(GameStyle.currentStyle.style == GameStyle.Style.Battle);
        }
    }

	void Update()
    { 
        if(GameController.instance.state == GameController.State.Round || GameController.instance.state == GameController.State.RoundIntro)
        { 
            // The camera follows the image's enabled state, so nothing is rendered into the
            // texture while the minimap is hidden.
            image.enabled = shouldDisplay;
            miniCam.enabled = image.enabled;
            // Projection, clip planes and transform are copied every frame, so the minimap shows
            // whatever the fixed camera would show, including changes made mid-round.
            var fixedCam = GameEventSingleton<CameraController>.instance.fixedCamera.camera;

            miniCam.orthographic = fixedCam.orthographic;
            miniCam.orthographicSize = fixedCam.orthographicSize;
            miniCam.fieldOfView = fixedCam.fieldOfView;
            miniCam.nearClipPlane = fixedCam.nearClipPlane;
            miniCam.farClipPlane = fixedCam.farClipPlane;
            var fixedCamXForm = fixedCam.transform;

            miniCam.transform.position = fixedCamXForm.position;
            miniCam.transform.rotation = fixedCamXForm.rotation;
            miniCam.transform.localScale = fixedCamXForm.localScale;
        }
        else
        {
            // Outside Round and RoundIntro both the camera and the image are turned off, whatever
            // the display conditions are.
            miniCam.enabled = false;
            image.enabled = false;   
        }
    }
    public override void OnRoundStart()
    {
        base.OnRoundStart();
        if (SplitScreenCameraController.instance.playerCount == 1)
        {
            // With one player the minimap sits at the single-player pivot; any other count uses
            // the centre pivot. Passing false keeps the local layout rather than the world
            // position.
            transform.SetParent(singlePlayerPivot, false);
        }
        else
        {
            transform.SetParent(centerPivot, false);
        }
    }
}
