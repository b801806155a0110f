/*
 * Shows a short on-screen feed of text lines under one of four corner pivots. AddLine instantiates
 * a line prefab, caps the feed at maxLines and stamps each line with unscaled time. Update
 * destroys the objects of lines older than timeout and keeps a pinned Twitch notice at the top
 * while TwitchReader is on. DestroyLine refuses to remove that notice unless allowDestroyTwitch is
 * passed, so the cap, the timeout and Clear never remove it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TwitchCanvas: UnitySingleton<TwitchCanvas>
{
	public RectTransform listPivot;
	public GameObject linePrefab;
	public RectTransform topRight;
	public RectTransform topLeft;
	public RectTransform bottomRight;
	public RectTransform bottomLeft;

	public class Line
	{
        public string line;
		public float time;
		public RectTransform t;
		public GameObject obj;
	}

	// private variables
	private List<Line> lines;
	private Line twitchWebsiteLine;
	private int maxLines = 8;
	private float timeout = 10f;
	private string twitchText = "Twitch Enabled: Visit http://streamhelp.example/twitch for more info";

	void Start()
	{
		lines = new List<Line> ();
	}

	/// <summary>
	/// Unrecognised position strings leave the current pivot in place.
	/// </summary>
	public void SetPosition (string position) 
	{
		if (position == "topright") {
			listPivot = topRight;
		} else if (position == "topleft") {
			listPivot = topLeft;
		} else if (position == "bottomright") {
			listPivot = bottomRight;
		} else if (position == "bottomleft") {
			listPivot = bottomLeft;
		}
	}

	public void Clear()
	{
		for (int i = (lines.Count - 1); i >= 0; i--) {
			Line l = lines [i];
			DestroyLine (l);
		}
		lines.Clear ();
	}

	public Line AddLine(string text, bool addToTop=false) {
		GameObject go = Instantiate(linePrefab) as GameObject;
		Text label = go.GetComponentInChildren<Text> ();
        RectTransform rect = go.GetComponent<RectTransform>();
		string elipses = string.Empty;
		// Text over 100 characters is cut and marked, e.g. 130 characters become the first 100
		// plus "...".
		if (text.Length > 100) {
            elipses = "...";
        }
		label.text = text.Substring(0, Mathf.Min(text.Length, 100)) + elipses;
		rect.SetParent(listPivot, false);
		rect.SetAsLastSibling ();
		// The list always holds the newest line at index 0, while on screen new lines go last
		// unless addToTop puts them first.
		if (addToTop) {
			rect.SetAsFirstSibling ();
		}
		Line l = new Line();
		l.obj = go;
		l.t = rect;
		l.line = label.text;
		l.time = Time.unscaledTime;
        lines.Insert(0, l);
		// Past maxLines the line at index maxLines is destroyed and leaves the list.
		if (lines.Count > maxLines) {
			Line lastLine = lines[maxLines];
			DestroyLine (lastLine);	
			lines.RemoveAt(maxLines);
		}
		return l;
	}

	void DestroyLine(Line line, bool allowDestroyTwitch=false)
	{
		if (line == twitchWebsiteLine && !allowDestroyTwitch) {
            // don't allow timeout
            return;
        }
        if (line != null && line.obj != null) {
            Destroy (line.obj);
		}
    }

	// Update is called once per frame
	void Update () {
		if (TwitchReader.instance.on && twitchWebsiteLine == null) {
            twitchWebsiteLine = AddLine(twitchText, true);
        } else if (!TwitchReader.instance.on && twitchWebsiteLine != null) {
            DestroyLine(twitchWebsiteLine, true);
            twitchWebsiteLine = null;
		}
		for (int i = (lines.Count - 1); i >= 0; i--) {
			Line l = lines [i];
			// Uses unscaled time, so lines still expire after 10 seconds while the game is paused.
			if (Time.unscaledTime - l.time > timeout) {
				DestroyLine (l);
			}
		}
	}

}
