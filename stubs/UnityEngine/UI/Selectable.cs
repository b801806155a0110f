// Stand-in for Unity's selectable UI controls (Selectable, Button, Toggle, Slider, Scrollbar, ScrollRect, InputField): keep values, raise their UnityEvents; a focused InputField takes the keys typed; no pointer input.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock : IEquatable<ColorBlock>
	{
		[SerializeField] Color m_NormalColor, m_HighlightedColor, m_PressedColor, m_SelectedColor, m_DisabledColor;
		[SerializeField] float m_ColorMultiplier, m_FadeDuration;
		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color selectedColor { get { return m_SelectedColor; } set { m_SelectedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					m_NormalColor = new Color32(255, 255, 255, 255), m_HighlightedColor = new Color32(245, 245, 245, 255), m_PressedColor = new Color32(200, 200, 200, 255),
					m_SelectedColor = new Color32(245, 245, 245, 255), m_DisabledColor = new Color32(200, 200, 200, 128), m_ColorMultiplier = 1f, m_FadeDuration = 0.1f
				};
			}
		}
		public bool Equals(ColorBlock o) { return normalColor == o.normalColor && highlightedColor == o.highlightedColor && pressedColor == o.pressedColor && selectedColor == o.selectedColor && disabledColor == o.disabledColor && colorMultiplier == o.colorMultiplier && fadeDuration == o.fadeDuration; }
		public override bool Equals(object obj) { return obj is ColorBlock o && Equals(o); }
		public override int GetHashCode() { return normalColor.GetHashCode(); }
	}

	[Serializable]
	public struct SpriteState
	{
		[SerializeField] Sprite m_HighlightedSprite, m_PressedSprite, m_SelectedSprite, m_DisabledSprite;
		public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
		public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
		public Sprite selectedSprite { get { return m_SelectedSprite; } set { m_SelectedSprite = value; } }
		public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
	}

	[Serializable]
	public struct Navigation
	{
		[Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		[SerializeField] Mode m_Mode;
		[SerializeField] Selectable m_SelectOnUp, m_SelectOnDown, m_SelectOnLeft, m_SelectOnRight;
		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }
		public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] bool m_Interactable = true;
		[NonSerialized] bool m_Selected, m_Highlighted, m_Pressed;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null);
			}
		}

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable()) return SelectionState.Disabled;
				if (m_Pressed) return SelectionState.Pressed;
				if (m_Selected) return SelectionState.Selected;
				return m_Highlighted ? SelectionState.Highlighted : SelectionState.Normal;
			}
		}

		// Interactable unless it, or a CanvasGroup above it (up to one that ignores its parents), says no.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled)
				{
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) break;
				}
			}
			return true;
		}

		public virtual void Select()
		{
			EventSystem es = EventSystem.current;
			if (es == null || es.alreadySelecting) return;
			es.SetSelectedGameObject(gameObject);
		}

		protected override void OnDisable() { m_Pressed = m_Highlighted = false; base.OnDisable(); }

		public virtual void OnMove(AxisEventData eventData) { }
		public virtual void OnPointerDown(PointerEventData eventData) { if (IsInteractable() && navigation.mode != Navigation.Mode.None) Select(); m_Pressed = true; }
		public virtual void OnPointerUp(PointerEventData eventData) { m_Pressed = false; }
		public virtual void OnPointerEnter(PointerEventData eventData) { m_Highlighted = true; }
		public virtual void OnPointerExit(PointerEventData eventData) { m_Highlighted = false; }
		public virtual void OnSelect(BaseEventData eventData) { m_Selected = true; }
		public virtual void OnDeselect(BaseEventData eventData) { m_Selected = false; }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None, Fade }
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_Group; }
			set { if (m_Group != null) m_Group.UnregisterToggle(this); m_Group = value; if (value != null) { value.RegisterToggle(this); if (m_IsOn) value.NotifyToggleOn(this); } }
		}
		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
		void Set(bool value, bool send)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && m_IsOn) m_Group.NotifyToggleOn(this, send);
			if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
			if (send) onValueChanged.Invoke(m_IsOn);
		}
		void Press() { if (IsActive() && IsInteractable()) { if (m_IsOn && m_Group != null && !m_Group.allowSwitchOff) return; isOn = !isOn; } }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
		protected override void OnEnable() { base.OnEnable(); if (m_Group != null) m_Group.RegisterToggle(this); }
		protected override void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); base.OnDisable(); }
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		[NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();
		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
		internal void RegisterToggle(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
		internal void UnregisterToggle(Toggle t) { m_Toggles.Remove(t); }
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle t in m_Toggles.ToArray()) if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
		}
		public bool AnyTogglesOn() { foreach (Toggle t in m_Toggles) if (t.isOn) return true; return false; }
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] Direction m_Direction;
		[SerializeField] RectTransform m_FillRect, m_HandleRect;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }
		protected virtual void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		[SerializeField] float m_Value, m_Size = 0.2f;
		[SerializeField] int m_NumberOfSteps;
		[SerializeField] Direction m_Direction;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; } }
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float value
		{
			get { float v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
			set { float v = Mathf.Clamp01(value); if (m_Value == v) return; m_Value = v; m_OnValueChanged.Invoke(this.value); }
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		[SerializeField] Vector2 m_NormalizedPosition;
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public bool inertia = true;
		public float scrollSensitivity = 1f;
		public Scrollbar horizontalScrollbar;
		public Scrollbar verticalScrollbar;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 velocity { get; set; }
		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set { if (m_NormalizedPosition == value) return; m_NormalizedPosition = value; onValueChanged.Invoke(value); }
		}
		public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); } }
		public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); } }
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class InputField : Selectable, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] int m_CharacterLimit;
		[SerializeField] Text m_TextComponent;
		[SerializeField] Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType;
		[SerializeField] LineType m_LineType;
		[SerializeField] bool m_ReadOnly;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[NonSerialized] int m_AnchorPos, m_FocusPos;
		[NonSerialized] bool m_Focused;

		public string text { get { return m_Text; } set { SetText(value, true); } }
		public void SetTextWithoutNotify(string input) { SetText(input, false); }
		void SetText(string value, bool send)
		{
			string v = value ?? "";
			if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
			if (m_Text == v) return;
			m_Text = v;
			m_AnchorPos = Mathf.Min(m_AnchorPos, v.Length); m_FocusPos = Mathf.Min(m_FocusPos, v.Length);
			if (m_TextComponent != null) m_TextComponent.text = v;
			if (m_Placeholder != null) m_Placeholder.enabled = v.Length == 0;
			if (send) m_OnValueChanged.Invoke(v);
		}
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Mathf.Max(0, value); SetText(m_Text, true); } }
		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
		public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public bool isFocused { get { return m_Focused; } }
		public int caretPosition { get { return m_FocusPos; } set { selectionAnchorPosition = value; selectionFocusPosition = value; } }
		public int selectionAnchorPosition { get { return m_AnchorPos; } set { m_AnchorPos = Mathf.Clamp(value, 0, m_Text.Length); } }
		public int selectionFocusPosition { get { return m_FocusPos; } set { m_FocusPos = Mathf.Clamp(value, 0, m_Text.Length); } }

		public void ActivateInputField() { if (IsActive() && IsInteractable()) { m_Focused = true; m_AnchorPos = 0; m_FocusPos = m_Text.Length; } }
		public void DeactivateInputField() { if (!m_Focused) return; m_Focused = false; m_OnEndEdit.Invoke(m_Text); }
		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnSubmit(BaseEventData eventData) { if (!m_Focused) ActivateInputField(); else DeactivateInputField(); }
		// Typing: while focused, each printable key pressed this frame (Shift for capitals) replaces the selection or goes in at the caret.
		void LateUpdate()
		{
			if (!m_Focused || m_ReadOnly) return;
			bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
			for (KeyCode k = KeyCode.Space; k < KeyCode.Delete; k++)
			{
				if (!Input.GetKeyDown(k)) continue;
				int from = Mathf.Min(m_AnchorPos, m_FocusPos), to = Mathf.Max(m_AnchorPos, m_FocusPos);
				text = m_Text.Substring(0, from) + (shift ? char.ToUpperInvariant((char)k) : (char)k) + m_Text.Substring(to);
				m_AnchorPos = m_FocusPos = Mathf.Min(from + 1, m_Text.Length);
			}
		}
	}
}
