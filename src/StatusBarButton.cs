/*
 * Drives one button hint on the status bar: SetStatus copies the title, subtitle, action name and
 * hold flag from an ActionButton, and UpdateDisplay looks the action up by name in the menu action
 * set to pick sprites and text. RefreshDisplay only raises _requiresRefresh, so the redraw happens
 * in the next Update. For hold buttons Update accumulates holdValue while the action is pressed
 * and cross-fades two icon fills. IsPressed and WasPressed then report completed holds, while
 * plain buttons forward the action's own state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using InControl;

[RequireComponent (typeof(RectTransform))]
public class StatusBarButton : MonoBehaviour {
	[Header("Status Entry")]
	
	public ActionButton status;
	
	[SerializeField]
	bool _requiresRefresh = false;
	
	[Header("Set Values")]
	public Sprite icon;
	public Sprite iconHold;

	public LocalizedTerm title;
	public LocalizedTerm subtitle;
	
	public PlayerAction action;

	[Readonly]
	[SerializeField] string actionName;

	[Header("Holdings")]
	public bool isHoldButton;
	public float holdTime = 1f;
	public float holdValue = 0f;

	/// <summary>
	/// Records whether holdValue was already full at the start of this Update, so WasPressed fires
	/// only in the frame a hold first completes.
	/// </summary>
	[SerializeField][Readonly] private bool _heldExtraFrame = false;

	public bool IsPartiallyHeld {
		get {
			// A quarter of the hold time counts as partially held, e.g. 0.25 s with the default
			// holdTime of 1.
			return holdValue >= 0.25f;
		}
	}
	
	public bool IsPressed {
		get {
			// A hold button counts as pressed for as long as holdValue stays full, whatever the
			// action's raw press state.
			return action != null && ((isHoldButton && holdValue >= 1f) ||
			                          (!isHoldButton && action.IsPressed));
		}
	}
	
	public bool WasPressed {
		get {
			return action != null && ((isHoldButton && holdValue >= 1f && !_heldExtraFrame) || 
			                          (!isHoldButton && action.WasPressed));
		}
	}

	[Header("Components")]
	public Text textTitle;
	public Text textSubtitle;
	public Image imageIcon;
	public Image imageIconHeld;
	public RectTransform rectTitlePivot;
	[Readonly]
	public RectTransform rectTransform;


	[Tooltip("The offset for a text with subtitle")]
	public float dualTitleOffset = 11f;

	bool _isVisible = true;

	public bool Visible {
		get { return _isVisible; }
		set {
			_isVisible = value;
			imageIcon.enabled = value;
			imageIconHeld.enabled = value;
			textTitle.enabled = value;
			textSubtitle.enabled = value;
			
			// Re-runs the ContentSizeFitters so the layout width reflects the enabled text.
			UpdateFilters();
		}
	}

	/// <summary>
	/// Estimates the width from the title length at 10 units per character at font size 100, scaled
	/// linearly. For example, 8 characters at font size 20 add 16, on top of the icon width, a
	/// 4-unit gap and the title rect width.
	/// </summary>
	public float Width {
		get {
			if (title == null) return 0f;
            float titleWidth = title.Length * 10 * (float)textTitle.fontSize / 100f;
			Rect r = imageIcon.rectTransform.rect;
			return r.width + 4f + textTitle.rectTransform.rect.width + titleWidth;
		}
	}
	
	void Awake() {
		rectTransform = GetComponent<RectTransform>();
	}

	public void SetStatus(ActionButton status) {
		this.status = status;
		title = status.title;
		subtitle = status.subtitle;
		actionName = status.actionName;
		isHoldButton = status.isHoldButton;
		
		if (title == null) {
			Debug.LogError("Title is null for " + actionName + " Status Button! Please follow the stack trace to the CreateAction call being called outside of the status bar system! Probably a missing translation.");
		}
		
		
		if (string.IsNullOrEmpty(actionName)) {
			Debug.LogError("Attempting to set a button on the status bar, but its action name is null! Title: " + (string)title + ", Subtitle: " + (string)subtitle + ", IsHold: " + isHoldButton);
		}
		
		// A zero or negative holdDuration keeps the current holdTime, 1 second by default.
		if (status.holdDuration > 0f) holdTime = status.holdDuration;
		
		// SetStatus redraws immediately, unlike SetTitle and SetSubtitle, which wait for the next
		// Update.
		UpdateDisplay();
	}

	public void SetTitle(LocalizedTerm title) {
		this.title = title;
		RefreshDisplay();
	}

	public void SetSubtitle(LocalizedTerm subtitle) {
		this.subtitle = subtitle;
		
		RefreshDisplay();
	}

	void Update() {
		if (_requiresRefresh)
			UpdateDisplay();
		
		if (isHoldButton && action != null) {
			// Sampled before holdValue changes, so it reflects the previous frame's value.
			_heldExtraFrame = holdValue >= 1f;
			
			// The fill rises at 1/holdTime per unscaled second and drains three times faster. With
			// holdTime 1 it fills in 1 s and empties in about 0.33 s, so pausing with timeScale 0
			// does not stop it.
			if (action.IsPressed)
				holdValue += Time.unscaledDeltaTime / holdTime;
			else 
				holdValue -= (Time.unscaledDeltaTime / holdTime) * 3f;
			
			holdValue = Mathf.Clamp(holdValue, 0f, 1f);

			imageIconHeld.fillAmount = holdValue;
			imageIcon.fillAmount = 1f - holdValue;
		}
	}

	/// <summary>
	/// With no action set given, the lookup uses the menu action set; UpdateDisplay later replaces
	/// this action with the menu set's lookup again.
	/// </summary>
	public void UpdateAction(ActionSet actionSet = null) {
		if (actionSet == null) actionSet = Platform.MenuActionSet;
		
		action = actionSet.GetPlayerActionByName(actionName);

		if (action == null) {
			Debug.LogError("Attempting to set a button on the status bar, but its action name is null! Title: " + (string)title + ", Subtitle: " + (string)subtitle + ", IsHold: " + isHoldButton);
		}
	}

	[Button("Refresh Display")]
	public void RefreshDisplay() {
		_requiresRefresh = true;
	}
	
	void UpdateDisplay() {
		action = Platform.MenuActionSet.GetPlayerActionByName(actionName);
		
		icon = ButtonImages.GetMasterSprite(action, false);
		iconHold = ButtonImages.GetMasterSprite(action, true);
		
		imageIcon.sprite = icon;
		imageIconHeld.sprite = iconHold;

		// Without a localized title the raw action name is shown; a missing subtitle becomes the
		// status bar's hold text for hold buttons and empty otherwise.
		textTitle.text = title != null ? title.GetTerm().ToUpper() : action.Name;
		textSubtitle.text = subtitle != null ? subtitle.GetTerm() : isHoldButton ? UnitySingleton<StatusBar>.instance.holdText.GetTerm() : string.Empty;
		
		if (rectTitlePivot) {
			Vector3 v = rectTitlePivot.localPosition;
			// Raises the title by dualTitleOffset only when a subtitle is showing, so a lone title
			// stays centred.
			v.y = !string.IsNullOrEmpty(textSubtitle.text) ? dualTitleOffset : 0f;
			rectTitlePivot.localPosition = v;
		}

		UpdateFilters();

		// Plain buttons show the full icon and hide the hold overlay, since Update never adjusts
		// their fills.
		if (!isHoldButton) {
			imageIcon.fillAmount = 1f;
			imageIconHeld.fillAmount = 0f;
		}
		
		_requiresRefresh = false;
	}
	
	void UpdateFilters() {
		ContentSizeFitter[] fitters = GetComponentsInChildren<ContentSizeFitter>();
		
		foreach (ContentSizeFitter fitter in fitters) {
			fitter.SetLayoutHorizontal();
		}
	}
}
