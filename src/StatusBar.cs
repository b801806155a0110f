using InControl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.Rendering;

// Wrap an InControl PlayerAction needed for status bar buttons.
// This is so we can use the latest name/title/hold time without accessing the changeable
// BindingSourceType every frame (seems to reset itself randomly in the current version of InControl).
public struct ActionButton
{
    [Tooltip("The name of the menu action")]
    public string actionName;

    [Tooltip("The title of the button. Leave empty to use the action name")]
    public LocalizedTerm title;

    [Tooltip("The subtitle of the button. ")]
    public LocalizedTerm subtitle;

    [Tooltip("How long to hold the button for. Leave as 0 to ignore button holds.")]
    public float holdDuration;

    [Tooltip("Is the button a hold button?")]
    public bool isHoldButton;

    public ActionButton(PlayerAction action) :
        this(action.Name, action.Title, action.SubTitle, false, -1) { }

    public ActionButton(PlayerAction action, LocalizedTerm title, LocalizedTerm subtitle = null) :
        this(action.Name, title, subtitle, false, -1) { }

    public ActionButton(PlayerAction action, bool isHoldButton, float holdDuration = -1) :
        this(action.Name, action.Title, action.SubTitle, isHoldButton, holdDuration) { }

    public ActionButton(PlayerAction action, LocalizedTerm title, bool isHolding, LocalizedTerm subtitle = null, float holdDuration = -1) :
        this(action.Name, title, subtitle, isHolding, holdDuration) { }

    ActionButton(string actionName, LocalizedTerm title, LocalizedTerm subtitle, bool isHoldButton, float holdDuration)
    {
        this.actionName = actionName;
        this.title = title;
        this.subtitle = subtitle;
        this.isHoldButton = isHoldButton;
        this.holdDuration = holdDuration;
    }

    public static implicit operator ActionButton(PlayerAction action)
    {
        return new ActionButton(action);
    }
}

// Keeps track of all the buttons shown in the status bar.
// The position is calculated from the right-hand-side instead of the top or bottom like a normal UI.
// This is to ease positioning at the different screen ratios.
public class StatusBar : UnitySingleton<StatusBar>
{
    public bool dontShowOverride;

    public List<StatusBarButton> actions = new List<StatusBarButton>();

    Canvas canvas;

    public LocalizedTerm holdText;

    public LocalizedTerm readyUp;

    public LocalizedTerm continueText;

    public LocalizedTerm startGame;

    public LocalizedTerm resume;

    public GameObject buttonPrefab;

    public RectTransform pivot;

    public RectTransform scalar;

    CanvasZoomer zoomer;

    public LocalizedTerm reset;

    public LocalizedTerm perPlayer;

    public LocalizedTerm slider;

    public LocalizedTerm setHandicaps;
    public LocalizedTerm setPlayer1Settings;

    public LocalizedTerm toggleDetailedView;
    public LocalizedTerm untoggleDetailedView;

    public float itemSpacing = 32;

    public int Count { get { return actions.Count; } }

    public StatusBarButton this[int index]
    {
        get { return actions[index]; }
    }

    void Awake()
    {
        canvas = GetComponent<Canvas>();

        zoomer = GetComponent<CanvasZoomer>();
        zoomer.Init();
    }
    private void Start()
    {
        Platform.instance.OnDeviceBound += OnDeviceChange;
        Platform.instance.OnDeviceConnected += OnDeviceChange;
        Platform.instance.OnDeviceDisconnected += OnDeviceChange;
    }
    /// <summary>
    /// Controllers joining, binding or leaving can change which glyphs apply, so every button
    /// redraws its prompt.
    /// </summary>
    void OnDeviceChange(VirtualDevice device)
    {
        foreach(StatusBarButton button in actions)
        {
            button.RefreshDisplay();
        }
    }

    // Clear all statuses. Useful on state transitions.
    public void Clear()
    {
        SetActions();
    }

    // Set all the statuses at once.
    // The buttons will be positioned from right to left in the order they are listed.
    public List<StatusBarButton> SetActions(params ActionButton[] statuses)
    {
        return SetActions((IEnumerable<ActionButton>)statuses);
    }

    // Set all the statuses at once.
    // The buttons will be positioned from right to left in the order they are listed.
    public List<StatusBarButton> SetActions(IEnumerable<ActionButton> statuses)
    {
        // A null list leaves the current buttons alone; Clear passes an empty array, which does
        // remove them all.
        if (statuses == null)
        {
            return actions;
        }
        for (int i = actions.Count - 1; i >= 0; i--)
        {
            // DestroyImmediate removes the old buttons right away so they don't take part in this
            // frame's layout.
            DestroyImmediate(actions[i].gameObject);
        }
        actions.Clear();

        if (statuses != null)
        {
            foreach (ActionButton status in statuses)
            {
                // Positioning is left to the single pass after the loop instead of running once
                // per button.
                CreateAction(status, -1, true);
            }
        }

        ApplyPositioning();

        return actions;
    }

    /// <summary>
    /// Used to add a single action button to the bar.
    /// </summary>
    public StatusBarButton CreateAction(ActionButton action)
    {
        return CreateAction(action, -1, true);
    }
    public StatusBarButton CreateAction(ActionButton action, int index, bool applyPositions = true)
    {
        GameObject o = Instantiate(buttonPrefab);
        StatusBarButton item = o.GetComponent<StatusBarButton>();
        item.rectTransform.SetParent(pivot, false);
        item.SetStatus(action);
        if (index < 0)
        {
            actions.Add(item);
        }
        else
        {
            // A non-negative index puts the button at that place in the right-to-left order; -1
            // appends it at the far left.
            actions.Insert(index, item);
        }
        if (applyPositions)
        {
            ApplyPositioning();
        }
        return item;
    }

    /// <summary>
    /// Used to show a button
    /// </summary>
    public StatusBarButton ShowAction(StatusBarButton item)
    {
        item.Visible = true;
        return item;
    }

    /// <summary>
    /// Used to hide a button
    /// </summary>
    public StatusBarButton HideAction(StatusBarButton item)
    {
        item.Visible = false;
        return item;
    }
    
    /// <summary>
    /// Used to destroy a button.
    /// </summary>
    public StatusBarButton DeleteAction(StatusBarButton item, bool applyPositions = true)
    {
        // Any list entry can be deleted, not only the last; the remaining buttons move over when
        // positions are reapplied.
        actions.Remove(item);
        DestroyImmediate(item.gameObject);
        if (applyPositions)
        {
            ApplyPositioning();
        }
        return item;
    }

    public List<StatusBarButton> GetActions()
    {
        return actions;
    }

    /// <summary>
    /// Shown outside rounds and round intros, and also during them while either tutorial screen is
    /// open; dontShowOverride hides it in all cases.
    /// </summary>
    bool ShouldDisplay()
    {
        return !dontShowOverride &&
            (!(GameController.instance.state == GameController.State.Round || GameController.instance.state == GameController.State.RoundIntro) ||
               (TutorialScreen.instance != null && TutorialScreen.instance.open) ||
               (PowerupTutorialScreen.instance != null && PowerupTutorialScreen.instance.open));
    }

    private void LateUpdate()
    {
        // Positions are refreshed every frame while shown, so changes in width or visibility take
        // effect without an explicit call.
        if (canvas.enabled)
        {
            if (!ShouldDisplay())
            {
                canvas.enabled = false;
                return;
            }

            ApplyPositioning();
        } else
        {
            if (ShouldDisplay()) {
                canvas.enabled = true;
            }
        }
    }



    [Button("Update Positions")]
    void ApplyPositioning()
    {
        // Starts one spacing in from the right edge and goes leftward. With spacing 32 and widths
        // 100 and 80, the left edges land at -164 and -276.
        float x = -itemSpacing;
        for (int i = 0; i < actions.Count; i++)
        {
            StatusBarButton item = actions[i];
            // Hidden buttons take no space, so the visible ones close up without a gap.
            if (!item.Visible)
            {
                continue;
            }
            x -= item.Width + itemSpacing;
            item.rectTransform.localPosition = new Vector2(x, 0);
        }
    }
}
