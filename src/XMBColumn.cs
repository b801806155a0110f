/*
 * Drives one horizontally scrolling column of menu items whose subclasses fill the item list and
 * supply focus, grouping and display logic through the virtual hooks. Init rebuilds the items and
 * then sets focus, scroll target and display in that order. Each frame, UIUpdate eases the
 * column's x position toward targetOffset, shows or hides every item, and runs a refresh when an
 * item reports a change or slider input was flagged. Focus navigation treats index items.Count as
 * an extra slot past the last item, flagged by goDeeperFocussed, which wraps around to the real
 * items. Fading only switches the CanvasGroup alpha one frame after it is requested.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class XMBColumn : MonoBehaviour {
	public const float FADE_SPEED = 10;
	public const bool DISABLE_FADE = true;

	public string category;
	public CategoryPresetsColumn categoryPresetColumn;
	public bool currentColumn;
	public int categoryNumber;
	public int focusItem;
	protected int lastSelected;
	public bool inFocus;
	protected float targetOffset;
	public LayoutElement	layoutElement;
	public CanvasGroup canvasGroup;

	public List<XMBItem> items;
	public RectTransform rect;
	public bool goDeeperFocussed = false;
    private GameObject end;
    private bool previousEightPlayerMode;
    protected bool sliderInput;

	protected Vector4 WHITE = new Vector4 (1, 1, 1, 1);
	protected Vector4 BLACK = new Vector4 (1, 1, 1, 1);
	protected Vector4 HIDDEN = new Vector4 (1, 1, 1, 0);
	protected Vector4 HIDDEN_BLACK = new Vector4 (1, 1, 1, 0);
	protected Vector4 GREEN = new Vector4 (0, 1, 0, 1);
	
	private bool m_visible = true;
	public virtual bool visible { 
		get{
             return m_visible;
             }
		set {
            m_visible = value;
		}
	}
	
	/// <summary>
	/// Rebuilds the whole column, passing reset so subclasses can tell a rebuild from the first
	/// setup.
	/// </summary>
	public void Reset ( ) {
		Init(true);
	}

	private bool firstFrame;
	public void Init(bool reset = false) {
        // Stored here so the first UIUpdate after setup does not see a mode change and refresh at
        // once.
        previousEightPlayerMode = Globals.instance.eightPlayerMode;
		if (items != null) {
			// A rebuild (Reset) makes new items, so the old ones' objects go.
			foreach (XMBItem item in items) {
				Destroy(item.obj.gameObject);
			}
			items.Clear();
		}
		items = new List<XMBItem>();
		
		// The column starts fully transparent until Focus fades it in.
		InitColumn(reset);
		// Cleared before SetFocusToSelected so subclasses start with no focused item.
		focusItem = -1;
		InitGrouping();
		SetFocusToSelected(true);
		CalculateTargetOffset();		
		UpdateUIRepresentation();
    }
	
	protected virtual void InitColumn(bool reset = false) {
		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;
	}
	
	public virtual void SetFocusToSelected(bool firstTime = false) {
		
	}
	
	protected virtual void InitGrouping() {
		
	}
	
	public virtual string GetName() {
		return string.Empty;
	}
	
	protected void JumpToTargetValues() {
		SetOffset(targetOffset);
	}
	
	public void CullCheck() {
		Cull(visible == false);
	}
	
	private void Cull(bool cull ) {
	}

	private void SetOffset(float val) {
		Vector3 pos = transform.localPosition;
		pos.x = val;
		transform.localPosition = pos;
	}
	
    public bool directionPressedWasRight;
	/// <summary>
	/// The halfway lerp is rounded toward the target so x lands exactly on the integer
	/// targetOffset. For example, from 0 toward -688, x goes -344, -516, -602, and so on, and at
	/// -687 the lerp gives -687.5, which floors to -688.
	/// </summary>
	public virtual void UIUpdate() {
        if (Globals.instance.eightPlayerMode != previousEightPlayerMode) {
            Refresh();
        }
        previousEightPlayerMode = Globals.instance.eightPlayerMode;


        {
            float x = Mathf.Lerp(transform.localPosition.x, targetOffset, 0.5f);
            if (!Mathf.Approximately(x, targetOffset)) {
                if (transform.localPosition.x < targetOffset) {
                    SetOffset(Mathf.CeilToInt(x));
                } else {
                    SetOffset(Mathf.FloorToInt(x));
                }
            }
        }
        // sliderInput forces one refresh even when no item reports a change; selected then stays
        // 0.
        bool change = false | sliderInput;
        int selected = 0;
        for(int i=0; i < items.Count; i++) {
            XMBItem xi=items[i];
            xi.HideOrShow();
            // Only the item at focusItem is told it is focused, and only while InFocus holds. An
            // item returns true from UIUpdate to request a refresh.
            if (XMBRow.Instance.open && xi.UIUpdate(i == focusItem && InFocus())) {
                change = true;
                selected = i;
                   try {
                    XMBRow.instance.summary.Init(null);
                } catch (System.Exception e) {
                    Debug.LogError(e.Message);
                }
            }

        }

        if (change) {
            lastSelected = selected;
            UpdateUIRepresentation();
            Refresh();
        }
        sliderInput = false;
	}
	
	protected virtual bool InFocus() {
		return false;
	}

	/// <summary>
	/// Base rule: only a null preset matches, and then every column counts as matching.
	/// </summary>
	public virtual bool IsInCurrentGamePreset(GamePreset currentPreset) {

		if (currentPreset == null) {
			return true;
		}

		return false;
	}
	
	#region Option Setting Functions

	protected virtual void UpdateUIRepresentation() {
		
	}
	
	#endregion

	/// <summary>
	/// Fades in only when the column was not already current, so repeated Focus calls do not
	/// restart the fade.
	/// </summary>
	public virtual void Focus() {
		if (currentColumn == false) {
			FadeIn(false);
		}
		currentColumn = true;
		SetFocusToSelected(false);
		CalculateTargetOffset();
        UpdateDescriptionText();
	}
	
	/// <summary>
	/// The first call fades out only if the column was current, and then sets firstFrame. Every
	/// later call fades out immediately, even when the column was not current.
	/// </summary>
	public virtual void UnFocus() {
		if(currentColumn == true || firstFrame) {
			FadeOut(firstFrame);
		}
		firstFrame = true;
		currentColumn = false;

		SetFocusToSelected();
		CalculateTargetOffset();
	}
	
	public void Refresh() {
		UpdateUIRepresentation();
		SetFocusToSelected();
		CalculateTargetOffset();
	}
	
	/// <summary>
	/// Moving forward from the extra slot wraps to item 0. Landing on a hidden item repeats the
	/// step until a visible item or the extra slot is reached.
	/// </summary>
	public virtual void NextItem() {

		if (goDeeperFocussed == true) {
			UpdateItem(0, false);
		}else {
			UpdateItem(focusItem+1, false);
			if(goDeeperFocussed) return;
		}

		if (items[focusItem].Visible() == false) {
			if (focusItem < items.Count) {
				NextItem();
			}else {
				PreviousItem();
			}
		}
	}
	
	/// <summary>
	/// Moving back from the extra slot goes straight to the last item and skips the hidden-item
	/// check.
	/// </summary>
	public virtual void PreviousItem() {
		if(goDeeperFocussed == true) {
			UpdateItem(VisibleCount() - 1, true);
			return;
		}

		UpdateItem(focusItem-1, true);
		if(goDeeperFocussed) return;

		if (items[focusItem].Visible() == false) {
			if (focusItem != 0) {
				PreviousItem();
			}else {
				NextItem();
			}
		}
	}

	public void FirstItem() {
		UpdateItem(0, false);
	}
	
	public void LastItem() {
		// Passing items.Count selects the extra slot directly.
		UpdateItem(items.Count, true);
	}

	/// <summary>
	/// Hidden items at either end make the focus jump to the extra slot at items.Count. A forward
	/// move past a hidden last item first sets focusItem to -1, and the negative check below then
	/// maps it to items.Count. Moving back from item 0 gives -1 and ends there too.
	/// </summary>
	public virtual void UpdateItem(int i, bool goingDown) {
		focusItem = i;
		int item = focusItem;
		if (goingDown) {
			if (item == 0 && items[item].Visible() == false) {
				focusItem = items.Count;
			}
		}else {
			if (item == items.Count - 1 && items[item].Visible() == false) {
				focusItem = -1;
			}
		}
		
		if (focusItem < 0) {
			focusItem = items.Count;
		}
		
		goDeeperFocussed = focusItem >= items.Count;
		
		CalculateTargetOffset();
		UpdateDescriptionText();
		XMBRow.instance.UpdateStatusIcons();
	}
	
    private int	VisibleCount() {
	    return items.Count;
    }
    
    public virtual void UpdateDescriptionText() {
        if (goDeeperFocussed) {
            if (XMBRow.Instance.deeper) {
                ModifierVideoAndImage.instance.SetToGoUp();
            } else {
                ModifierVideoAndImage.instance.SetToGoDeeper();
            }
        } else {
            ModifierVideoAndImage.instance.Set(items[focusItem]);
        }
    }

	/// <summary>
	/// Skips hidden items and slider intermediates, then keeps the focused item about four slots
	/// from the left edge of an eight-item, 120-unit window. With 20 visible items and focus 10,
	/// focus becomes 6 and the offset is -6*120+32 = -688. With focus 18, which is more than 16,
	/// focus becomes 12 and the offset is -1408. With fewer than 8 visible items the offset stays
	/// at 32.
	/// </summary>
	protected virtual void CalculateTargetOffset() {
		int focus = focusItem;
		if (focus < 0) {
			focus = 0;
		}

		int visible = 0;
		for(int i=0; i < items.Count; i++) {
			bool iis = items[i].Visible() && !( items[i] is ModifierColumn.XMBSliderIntermediateItem);
			// The comparison uses the already reduced focus, so each hidden item before the
			// focused one shifts it back by one.
			if (i <= focus && iis == false) {
				focus -= 1;
			}
			if (iis) {
				visible ++;
			}
		}

		if (visible < 8) {
			focus = 0;
		}else if (focus < 4) {
			focus = 0;
		}else if (focus > visible - 4) {
			focus = visible - 8;
		}else {
			focus -= 4;
		}

		targetOffset = (-focus * 120) + 32;
	}

	/// <summary>
	/// The fadeIn and fadeOut flags stop a second coroutine from starting for the same direction.
	/// Each call clears the opposite flag, so the direction can still be reversed.
	/// </summary>
	private void FadeIn(bool immediate) {
		fadeOut = false;
		if (fadeIn == true) {
			return;
		}
		
		if (immediate) {
			SetFade(1);
		}else {
			fadeIn = true;
			// Coroutines need an active object, so an inactive column is turned on before the fade
			// starts.
			if (gameObject.activeSelf == false) {
				gameObject.SetActive(true);
			}
			StartCoroutine(FadeInC());
		}
	}
	private void FadeOut(bool immediate) {
		fadeIn = false;
		if (fadeOut == true) {
			return;
		}
		// An immediate fade-out sets alpha without setting fadeOut, so a later non-immediate
		// FadeOut can still start a coroutine.
		if(immediate) {
			SetFade(0);
		}else {			
			fadeOut = true;
			StartCoroutine(FadeOutC());
		}
	}

	private bool fadeIn;
	private bool fadeOut;
	IEnumerator FadeInC() {
		yield return 0;
		SetFade(1);
	}
	
	IEnumerator FadeOutC() {
		yield return 0;
		SetFade(0);
	}

	private void SetFade (float a) {
				canvasGroup.alpha = a;
	}
	
	/// <summary>
	/// Runs the callback after two end-of-frame waits.
	/// </summary>
	private void WaitAFrameAndThen(Callback c) {
		StartCoroutine(DoWaitAFrameAndThen(c));
	}
	
	IEnumerator DoWaitAFrameAndThen(Callback c) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();// got to do two because of the asynch tex loading
		c();
	}
	
	private delegate void Callback();

	public class XMBItem {
		public RectTransform obj;
		public Button 		button;
		public Text			text;
		public Image		line;
		public Image		image;
		public Image		locked;
		public RectTransform lineTransform;
		public MultiplePlayerSelect multiSelect;
		public Image focusGlow;
		public Image focusGlowBack;
		bool _locked;
		bool _hidden=false;
		

		protected const int namesYOffset = 16;
		public float targetY;
		public XMBItem() {
			
		}
		public virtual void SetColor(Color c) {
			image.color = c;
			locked.color = c;
		}
		public Color GetColor() { return image.color; }
		public void SetHidden(bool value) { _hidden = value; }
		/// <summary>
		/// Setting true swaps the icon's sprite to the row's locked icon. The separate locked image
		/// is disabled in both cases.
		/// </summary>
		public void SetLocked(bool value) { 
			_locked=value; 
			if (value == true) {
				image.sprite = XMBRow.instance.lockedIcon;
			}
			locked.enabled = false;
		}
		public virtual bool UIUpdate(bool focussed) { return false; }
		public virtual bool Visible() { return !_hidden; }

		/// <summary>
		/// Returns true when this item is the column's focused item, so focusItem must be a valid
		/// index into items.
		/// </summary>
		protected bool IsNonFocusItemForColumn(XMBColumn column) {
			return column.items[column.focusItem] == this;
		}



		/// <summary>
		/// Calls SetActive only when the visibility actually differs from the object's active
		/// state.
		/// </summary>
		public void HideOrShow() {
			bool shouldBeEnabled = Visible();
			if (shouldBeEnabled && !obj.gameObject.activeSelf) {
				obj.gameObject.SetActive(true);
			}else if (!shouldBeEnabled && obj.gameObject.activeSelf) {
				obj.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Moves the item toward y 16 with an opaque label when names are shown, or toward y 0 with
		/// a transparent label otherwise. It does nothing once the item sits at that height.
		/// </summary>
		protected void ToggleNames() {
			if (XMBRow.instance.showNames) {
				Vector3 pos = obj.localPosition;
				if (Mathf.Approximately( pos.y, 16f) == false) {
					TargetY(16);
					if (text != null) {
						Color c = text.color;
						c.a = 1;
						text.color = c;
					}
				}
			}
			if (XMBRow.instance.showNames == false) {
				Vector3 pos = obj.localPosition;
				if (Mathf.Approximately( pos.y, 0) == false) {
					TargetY(0);
					if(text != null) {
						Color c = text.color;
						c.a = 0;
						text.color = c;
					}
				}
			}
		}

		/// <summary>
		/// Halves the gap to y on each call and snaps to a whole value only once the result is
		/// within float tolerance of y. targetY records the position reached, not the goal.
		/// </summary>
		public void TargetY(float y) {
			Vector3 pos = obj.localPosition;
			pos.y = Mathf.Lerp( pos.y, y, 0.5f);
			if (Mathf.Approximately(pos.y, y)) {
				if (pos.y < y) {
					pos.y = Mathf.CeilToInt(pos.y);
				}else {
					pos.y = Mathf.FloorToInt(pos.y);		
				}
			}
			obj.localPosition = pos;
			targetY = pos.y;
			if (text != null) {
				Vector3 txtPos = text.transform.localPosition;
				// The label's local y mirrors the item's y and is shifted down by a further 22.5.
				txtPos.y = - pos.y - 22.5f;
				text.transform.localPosition = txtPos;
			}
		}

	}	
}
