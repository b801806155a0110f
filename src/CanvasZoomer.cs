/*
 * Wraps a canvas's children in a generated "ZOOM" RectTransform so the whole UI can be scaled and
 * faded as one unit. Init builds that container once, moves the non-excluded children into it,
 * adds a CanvasGroup and can hide the canvas; GetZoom calls Init lazily. Open and Close run
 * coroutines on Globals.instance that move a zoom value toward 1 to open, or from 1 toward 0 or 2
 * to close. Set turns that value into scale and alpha. A shared routineID counter lets a newer
 * animation stop an older one before it fires its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CanvasZoomer : MonoBehaviour
{

    [HideInInspector]
    public Canvas canvas;
    /// <summary>
    /// Container for the reparented children; Open and Close return immediately while it is still
    /// null.
    /// </summary>
    private RectTransform zoom;
    private CanvasGroup group;
    public RectTransform[] exclude;
    public bool blocksRaycasts;

    [HideInInspector]
    public bool animating = false;
    public bool actuallyDontAnimateMe;

    public bool startOff = true;
    public bool disableGameObject = true;
    public bool initMeAutomatically;
    private CanvasScaler scaler;

    [HideInInspector]
    public bool inited = false;

    protected float z = 1;

    public delegate void Callback();
    static List<CanvasZoomer> allZoomers = new List<CanvasZoomer>();
    /// <summary>
    /// Each OpenC or CloseC increments this and keeps its own copy; a running loop whose copy no
    /// longer matches stops and skips its callback and its reset of animating.
    /// </summary>
    private int routineID = 0;

    void Start()
    {
        scaler = GetComponent<CanvasScaler>();
        if (!allZoomers.Contains(this))
            allZoomers.Add(this);
        if (initMeAutomatically)
            Init();
    }

    private void Update()
    {
        if(scaler)
        {
            // The CanvasScaler stays off while the game is in the Round state and is switched back
            // on in every other state.
            if (GameController.instance.state == GameController.State.Round)
            {
                if (scaler.enabled)
                    scaler.enabled = false;
            }
            else if(!scaler.enabled)
                scaler.enabled = true;
        }
    }

    public RectTransform GetZoom()
    {
        if (zoom == null)
            Init();
        return zoom;
    }

    public void Init()
    {
        if (zoom == null)
        {
            var go = new GameObject("ZOOM");
            go.transform.SetParent(transform);
            zoom = go.AddComponent<RectTransform>();
            zoom.name = "ZOOM";
            canvas = GetComponent<Canvas>();
        }

        zoom.localPosition = Vector3.zero;
        // Ratio shrinks the container on screens narrower than 16:9 so the fixed-size layout fits
        // the screen width.
        zoom.localScale = Vector3.one * Ratio();
        zoom.sizeDelta = new Vector2(1920f, 1080f);

        // The loop runs backwards because SetParent removes each child from this transform.
        // SetAsFirstSibling then puts each earlier child in front of the later ones, so the
        // original order is kept inside zoom.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            if (child == zoom)
                continue;
            // This local shadows the exclude field, so the array is reached through this.exclude.
            bool exclude = false;
            for (int j = 0; j < this.exclude.Length; j++)
            {
                exclude |= (child == this.exclude[j]);
            }
            if (!exclude)
            {
                child.SetParent(zoom, false);
                child.SetAsFirstSibling();
            }
        }

        // The CanvasGroup is created only on the first Init; later calls keep the existing group
        // and its blocksRaycasts setting.
        if (group == null)
        {
            group = zoom.gameObject.AddComponent<CanvasGroup>();
            group.blocksRaycasts = blocksRaycasts;
            group.interactable = false;
        }

        // The canvas is hidden here only when both startOff and disableGameObject are set.
        if (this.startOff && disableGameObject)
        {
            canvas.gameObject.SetActive(false);
        }

        inited = true;
    }

    public void Open(bool goingUp, Callback callback = null, bool playSound = false)
    {
        if (zoom == null)
            return;
        Globals.instance.StartCoroutine(OpenC(goingUp, callback, playSound));
    }

    public void Close(bool goingUp, bool hideCanvasOnClose = true, Callback callback = null, bool playSound = false)
    {
        if (zoom == null)
            return;
        Globals.instance.StartCoroutine(CloseC(goingUp, hideCanvasOnClose, callback, playSound));
    }

    IEnumerator OpenC(bool goingUp, Callback callback, bool playSound)
    {
        routineID++;
        int ourID = routineID;

        animating = true;
        // The canvas is activated one frame-end after animating is set.
        yield return new WaitForEndOfFrame();
        if (disableGameObject)
            canvas.gameObject.SetActive(true);
        if (playSound)
            MenuSoundHooks.instance.MenuIn();
        canvas.enabled = true;

        if (actuallyDontAnimateMe)
        {
            if (callback != null)
                callback.Invoke();
            animating = false;
            yield break;
        }

        // Opening upward grows from 0 and opening downward shrinks from 2; both finish at 1, where
        // Set gives full alpha and the normal scale.
        float z = goingUp ? 0 : 2;
        float target = 1;
        while (!Mathf.Approximately(z, target) && routineID == ourID)
        {
            z = XMBRow.MoveTowards(z, target, 0.5f);
            Set(z);
            yield return new WaitForEndOfFrame();
        }
        // Only the most recent animation invokes its callback and clears animating.
        if (routineID == ourID)
        {
            if (callback != null)
                callback.Invoke();
            animating = false;
        }
    }

    IEnumerator CloseC(bool goingUp, bool hideCanvasOnClose, Callback callback, bool playSound)
    {
        routineID++;
        int ourID = routineID;
        animating = true;
        if (playSound)
            MenuSoundHooks.instance.MenuOut();

        // Without animation, the callback runs before the canvas is disabled, and
        // hideCanvasOnClose and disableGameObject are not consulted.
        if (actuallyDontAnimateMe)
        {
            if (callback != null)
                callback.Invoke();
            canvas.enabled = false;
            animating = false;
            yield break;
        }


        float z = 1;
        float target = goingUp ? 0 : 2;
        while (!Mathf.Approximately(z, target) && routineID == ourID)
        {
            z = XMBRow.MoveTowards(z, target, 0.5f);
            Set(z);
            yield return new WaitForEndOfFrame();
        }
        if (routineID == ourID)
        {
            if (hideCanvasOnClose)
            {
                canvas.enabled = false;
                if (disableGameObject)
                    canvas.gameObject.SetActive(false);
            }
            if (callback != null)
                callback.Invoke();
            animating = false;
        }
    }

    /// <summary>
    /// The reference is 1920/1080 ≈ 1.778. At 1600×1200 (1.333) the result is 1.333 / 1.778 = 0.75;
    /// screens as wide as 16:9 or wider, or a camera request, get 1.
    /// </summary>
    public static float Ratio(bool askingForCamera = false)
    {
        float resRatio = 1920f / 1080f;
        float ratio = (float)Screen.width / (float)Screen.height;
        return (ratio >= resRatio || askingForCamera) ? 1 : 1f / resRatio * ratio;
    }

    void Set(float z)
    {
        // Calls that arrive before Init are ignored, because group and zoom may not exist yet.
        if (inited)
        {
            float zs = Ratio();
            // Alpha peaks at z = 1 and drops off linearly: z = 0 or 2 gives 0, z = 0.5 or 1.5
            // gives 0.5.
            float alpha = 1f - Mathf.Abs(1 - z);
            group.alpha = alpha;
            zoom.localScale = Vector2.one * z * zs;
            this.z = z;
        }
    }
}
