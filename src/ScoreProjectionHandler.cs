/*
 * Shows the score of the PlayerObj on the same object in a canvas Text. Each round start fills in
 * the score and fades the text in over one second. The countdown end fades it out over
 * fadeOutDuration seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreProjectionHandler : IListenToMainGameEvents
{
    PlayerObj player;

    Text text;

    public Canvas canvas;

    public float fadeOutDuration = 3;
    
    private void Awake()
    {
        player = GetComponent<PlayerObj>();
        // Without a canvas, text stays null and both round handlers skip all display work.
        if (canvas != null)
        {
            text = canvas.GetComponentInChildren<Text>();
        }
    }

    private void Start()
    {
    }

    void Update()
    {
    }

    public override void OnRoundStart()
    {
        base.OnRoundStart();
        if (text != null && player != null)
        {
            text.text = player.score.ToString();
        }
        if (text != null)
        {
            text.CrossFadeAlpha(1, 1, false);
        }
    }

    public override void OnCountdownEnd()
    {
        base.OnCountdownEnd();
        if (text != null)
        {
            text.CrossFadeAlpha(0, fadeOutDuration, false);
        }
    }
}
