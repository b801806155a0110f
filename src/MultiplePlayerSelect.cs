/*
 * Builds a ring of radially filled circle images, one slice per player, or a single white slice
 * when not per-player, and shows each player's selected, focussed and voted state through slice
 * scale and alpha. Init sizes and creates the slices and resets the selected and voted arrays.
 * Update, which runs only for coins or while in the menu, then pushes each slice's state through
 * Process and GetColor every frame. Subclasses can change how a slice is built and drawn by
 * overriding CreateSlice, Process and SetPlayerCount. A change of eight-player mode, or a colour
 * change while visible, rebuilds the slices, and UpdateColours carries the old selections across
 * that rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplePlayerSelect : IListenToMainGameEvents {
    public RectTransform pivot;
    [HideInInspector]
    public bool perPlayer;
    public Sprite circle;

    /// <summary>
    /// -1 means no single slice is focussed; Init resets it to that value.
    /// </summary>
    public int focussed = -1;
    public bool focusAll;
    public bool visible;
    public bool isCoin;

    [HideInInspector]
    public float normalSize = 0.8f;
    [HideInInspector]
    public float allFocusSize = 0.8f;
    [HideInInspector]
    public float focusSize = 1.0f;

    public bool[] selected;
    public bool[] voted;
    /// <summary>
    /// Fields with no initializer start at 0, so unless code sets them, slices that are not
    /// selected are fully transparent.
    /// </summary>
    [HideInInspector]
    private float focussedNotSelectedAlpha;
    [HideInInspector]
    private float focussedSelectedAlpha = 0.75f;
    [HideInInspector]
    private float focussedNotSelectedButHighlightedAlpha = 0.75f;
    [HideInInspector]
    public float normalNotSelectedAlpha;
    [HideInInspector]
    public float normalSelectedAlpha = 1.0f;
    [HideInInspector]
    public float votedAlpha = 1.0f;
    public float SCALE_FACTOR = 1.0f;
    public float alphaMultiplier = 1.0f;

    /// <summary>
    /// Rebuilt by Init; each slice's index in this array matches its index in selected and voted.
    /// </summary>
    public Slice[] slices;

    [HideInInspector]
    public MultiplePlayerSelect multiSelect;

    [System.Serializable]
    public class Slice {
		public RectTransform transform;
		public Image image;
        public Color color;
        public int player;
	}

	/// <summary>
	/// Touches only the first entry, which is the only slice when the selector is not per-player.
	/// </summary>
	public void SetAllBorder(bool onOff) {
		selected [0] = onOff;
	}

    public void SetAllPlayers(bool value)
    {
        for (int i = 0; i < selected.Length; i++)
        {
            SetPlayer(value, i);
        }
    }

    /// <summary>
    /// A player of -1 and any index at or past the end of selected are ignored.
    /// </summary>
    public void SetPlayer(bool value, int player)
    {
        if(player == -1)
        {
            return;
        }
        if (player < selected.Length)
        {
            selected[player] = value;
        }
    }

    public void FocusPlayer(int player)
    {
        focussed = player;
    }

    public void FocusAll(bool focus)
    {
        focusAll = focus;
    }

    /// <summary>
    /// Colours are refreshed only when visibility actually changes, not on every call.
    /// </summary>
    public void Visible(bool visible)
    {
        bool wasVisible = this.visible;
        this.visible = visible;
        if(this.visible != wasVisible)
        {
            UpdateColours();
        }
    }

    public void FocusVotePlayer(bool focus, int player)
    {
        voted[player] = focus;
    }

    bool inited = false;
    bool previousEightPlayerMode;

    /// <summary>
    /// When forceNumPlayers is -1 the count comes from NumSlices. Any earlier slice objects are
    /// destroyed first, and selected and voted are reallocated, so all selections and votes are
    /// cleared.
    /// </summary>
    public void Init (bool perPlayer, int forceNumPlayers = -1)
    {
        previousEightPlayerMode = Globals.instance.eightPlayerMode;
        if(inited)
        {
            for (int i = 0; i < slices.Length; i++)
            {
                // Subclasses may build slices with no GameObject, and this check skips those.
                if (slices[i].transform)
                {
                    DestroyImmediate(slices[i].transform.gameObject);
                }
            }
        }
        inited = true;
        this.perPlayer = perPlayer;
        focussed = -1;
        int numSlices = forceNumPlayers != -1 ? forceNumPlayers : NumSlices();
        // Each slice covers an equal share of the circle; for example, 4 slices get 90 degrees
        // each and are placed at 0, -90, -180 and -270 before CreateSlice centres them.
        float size = 360f / numSlices;
        slices = new Slice[numSlices];

        for (int i = 0; i < slices.Length; i++)
        {
            slices[i] = CreateSlice(i, -(i * size), size);
        }
        selected = new bool[slices.Length];
        voted = new bool[slices.Length];

        SetPlayerCount(slices.Length);
    }

    protected virtual void SetPlayerCount(int count)
    {

    }

    /// <summary>
    /// The slices are only animated for a coin or while the game is in the menu; in every other
    /// state they keep their last look.
    /// </summary>
    protected virtual void Update()
    {
        if (isCoin || GameController.instance.state == GameController.State.Menu)
        {
            // A change of eight-player mode since the last frame rebuilds the slices. This runs
            // before the loop so that the arrays match the new slice count.
            if (Globals.instance.eightPlayerMode != previousEightPlayerMode)
            {
                Init(perPlayer);
            }
            previousEightPlayerMode = Globals.instance.eightPlayerMode;
            if (slices == null)
            {
                return;
            }
            for (int i = 0; i < slices.Length; i++)
            {
                var slice = slices[i];

                Process(slice, selected[i], i == focussed, voted[i]);
            }
        }
    }

    protected virtual void Process(Slice slice, bool selected, bool focussed, bool voted)
    {
        Process(slice, slice.image, slice.transform, selected, focussed, voted);
    }

    void Process(Slice s, Image image, RectTransform transform, bool selected, bool focussed = false, bool voted = false)
    {
        if (!visible)
        {
            if (image.enabled)
            {
                image.enabled = false;
            }
        }
        else
        {
            if (!image.enabled)
            {
                image.enabled = true;
            }
            // The base scale is normalSize, or allFocusSize while all are focussed. Only the
            // focussed slice in focus-all mode grows to focusSize.
            var target = (!focusAll ? normalSize : allFocusSize) * Vector3.one * SCALE_FACTOR;

            if (focussed && focusAll)
            {
                target = Vector3.one * focusSize * SCALE_FACTOR;
            }

            // The scale moves toward the target at 10 units per second of unscaled time, so it
            // still animates while the game is paused; going from 0.8 to 1.0 takes 0.02 seconds.
            transform.localScale = Vector3.MoveTowards(transform.localScale, target, Time.unscaledDeltaTime * 10);
            Color target2 = GetColor(s, selected, focussed, voted);

            image.color = target2;
        }
    }

    /// <summary>
    /// The alpha is picked from the selected and focus state, then multiplied by alphaMultiplier. A
    /// vote then replaces it with votedAlpha, which is not multiplied. For example, with focusAll,
    /// selected and a multiplier of 0.5, the alpha is 0.75 * 0.5 = 0.375.
    /// </summary>
    protected Color GetColor(Slice s, bool selected, bool focussed = false, bool voted = false)
    {
        var color = s.color;
        if (focusAll)
        {
            color.a = !selected ? focussedNotSelectedAlpha : focussedSelectedAlpha;
            if(focussed && !selected)
            {
                color.a = focussedNotSelectedButHighlightedAlpha;
            }
        }
        else
        {
            color.a = !selected ? normalNotSelectedAlpha : normalSelectedAlpha;
        }
        color.a = color.a * alphaMultiplier;
        if(voted)
        {
            color.a = votedAlpha;
        }
        return color;
    }

    public void SetPosition (Vector3 position) {
        pivot.transform.localPosition = position;
	}

	/// <summary>
	/// The angle is moved by half a slice so the slice is centred on its share, and negatives are
	/// wrapped into 0 to 360. For example, with 4 slices, slice 1 goes from -90 to -45 and then to
	/// 315.
	/// </summary>
	protected virtual Slice CreateSlice (int player, float angle, float size) {
		angle += size / 2.0f;

		if (angle < 0) {
			angle = 360 + angle;
		}

		var object3D = new GameObject ("Player " + player);
		var transform = object3D.AddComponent<RectTransform> ();
		var image = object3D.AddComponent<Image> ();
		image.raycastTarget = false;
        image.enabled = false;
		GameObject go;
		// A pivot is created under this object if none was assigned. For a coin a missing pivot is
		// logged as an error, but one is still made.
		if (pivot == null)
        {
			go = new GameObject ("pivot");
			go.transform.SetParent (this.transform, false);
			pivot = go.AddComponent<RectTransform> ();
			pivot.localPosition = Vector3.zero;
            transform.SetParent(pivot, false);
            if(!isCoin)
            {
                // Making the pivot the first sibling draws it behind the other children of its
                // parent.
                pivot.SetAsFirstSibling();
            }
            else
            {
                Debug.LogError("no pivot on checkpoint = bad");
            }
        }
        else
        {
            transform.SetParent(pivot, false);
            if (!isCoin)
            {
                pivot.SetAsFirstSibling();
            }
        }

        // Each new slice goes first under the pivot, so slices created earlier end up later in the
        // hierarchy and are drawn on top.
        transform.SetAsFirstSibling();

		transform.localPosition = new Vector2(0, 0);
		var eulers = transform.localEulerAngles;
		eulers.z = angle;
		transform.localEulerAngles = eulers;

		image.sprite = circle;
		image.type = Image.Type.Filled;
		image.fillMethod = Image.FillMethod.Radial360;
		// The fill covers the slice's share of a full circle; for example, 90 degrees gives 0.25.
		image.fillAmount = size / 360;

        // Coins map the slice index to a player number through PlayerObj.IndexToNumber before
        // looking up the colour, while other selectors index playerColours directly.
        if(isCoin)
            image.color = perPlayer ? Globals.instance.playerColours[PlayerObj.IndexToNumber(player)] : Color.white;
        else
            image.color = perPlayer ? Globals.instance.playerColours[player]: Color.white;

        var slice = new Slice();
        slice.transform = transform;
        slice.image = image;
        slice.player = player;
        slice.color = image.color;
        return slice;
	}

    private int NumSlices()
    {
        // Returns 4 for per-player selectors whatever the eight-player mode is, and 1 otherwise.
        return perPlayer ? (Globals.instance.eightPlayerMode ? 4 : 4) : 1;
    }

    public override void OnColourChange(PlayerObj player = null)
    {
        UpdateColours();
    }

    void UpdateColours()
    {
        if (!visible)
        {
            return;
        }

        if (perPlayer)
        {
            // Keeps a reference to the old array, because Init allocates a new one. SetPlayer then
            // copies the old values back and drops any index past the new length.
            var selectedBeforeSliceChange = selected;
            Init(perPlayer);

            for (int i = 0; i < selectedBeforeSliceChange.Length; i++)
            {
                SetPlayer(selectedBeforeSliceChange[i], i);
            }
        }
    }
}
