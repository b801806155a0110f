/*
 * A menu entry that reacts to pointer clicks and hover, and to focus calls from its
 * ManyScreensCanvas parent. Focus shows by raising the CanvasGroup alpha from the faded 0.75 to 1,
 * enabling an Outline and, if the parent asks for it, showing the label. Component references are
 * resolved lazily: the assigned field first, then a child lookup, then for CanvasGroup and Outline
 * an added component when the create flag allows. Keyboard focus outranks hover, and subclasses
 * supply Locked, LockedText and the information texts that gate and describe the item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManyScreenItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector]
    public int itemNumber = 0;
    ManyScreensCanvas mParent;
    public string title;
    [HideInInspector]
    public bool selected;

    public Image mImage;
    public GameObject lockedImage;
    public Text lockedText;
    public CanvasGroup mCanvasGroup;
    public Outline mOutline;
    public Text mText;
    bool keyboardFocus = false;
    /// <summary>
    /// Alpha used whenever the item is not focused; both focus paths set it back to 1.
    /// </summary>
    float fadeAmount = 0.75f;
    public bool createCanvasGroup = true;
    public bool createOutline = true;
    public bool allCaps = true;
    bool prevLockedState = false;
    public bool checkLockedEveryFrame = true;

    /// <summary>
    /// Cached after the first hit; GetComponentInParent also checks this GameObject, and Unity's
    /// bool test treats a destroyed parent as missing, so the lookup runs again.
    /// </summary>
    public ManyScreensCanvas parent
    {
        get
        {
            if (mParent)
            {
                return mParent;
            }
            mParent = GetComponentInParent<ManyScreensCanvas>();
            return mParent;
        }
    }

    public virtual bool Locked { get { return false; } }
    public virtual string LockedText { get { return string.Empty; }}

    public Image image
    {
        get
        {
            if (mImage)
            {
                return mImage;
            }
            // GetComponentInChildren includes this GameObject itself and returns the first Image
            // found.
            mImage = GetComponentInChildren<Image>();
            return mImage;
        }
    }

    public CanvasGroup canvasGroup
    {
        get
        {
            if (mCanvasGroup)
            {
                return mCanvasGroup;
            }
            mCanvasGroup = GetComponentInChildren<CanvasGroup>();
            // With createCanvasGroup off and no group present this returns null, which is why
            // every caller tests it before use.
            if (mCanvasGroup == null && createCanvasGroup)
            {
                mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            return mCanvasGroup;
        }
    }

    public Outline outline
    {
        get
        {
            if (mOutline)
            {
                return mOutline;
            }
            mOutline = GetComponentInChildren<Outline>();
            if (mOutline == null && createOutline)
            {
                mOutline = gameObject.AddComponent<Outline>();
            }
            return mOutline;
        }
    }

    public Text text
    {
        get
        {
            if (mText)
            {
                return mText;
            }
            mText = GetComponentInChildren<Text>();
            return mText;
        }
    }

    public virtual void Start()
    {
        if (text != null && !string.IsNullOrEmpty(title))
        {
            text.text = allCaps ? title.ToUpper() : title;
        }
        // Reading mOutline first tells whether anything was cached yet; if not, the getter finds
        // or adds one, and that outline is restyled to white with a 10-unit offset.
        if (mOutline == null && outline != null)
        {
            outline.effectColor = Color.white;
            outline.effectDistance = Vector2.one * 10;
        }

        // When text is meant to show only on focus, it is left as the prefab has it; otherwise it
        // is forced on.
        if (parent != null && !parent.textOnlyAppearsOnFocus && text != null)
        {
            text.enabled = true;
        }

        SetLockedVisual();
    }

    /// <summary>
    /// Locked items cannot become selected; DoSelectVisual is an empty hook for subclasses.
    /// </summary>
    public virtual void Select()
    {
        if (Locked)
            return;
        selected = true;
        DoSelectVisual();
    }

    public virtual void DoSelectVisual()
    {
    }

    public virtual void DeSelect()
    {
        selected = false;
    }

    /// <summary>
    /// Setting keyboardFocus makes FocusMouse and UnFocusMouse return early until UnFocus clears
    /// it. Note that parent is read without a null check here.
    /// </summary>
    public virtual void Focus()
    {
        keyboardFocus = true;

        if (canvasGroup)
        {
            canvasGroup.alpha = 1;
        }

        if (outline)
        {
            outline.enabled = true; 
        }

        if (parent.textOnlyAppearsOnFocus)
        {
            if(text != null)
                text.enabled = true;
        }
    }

    public virtual void UnFocus()
    {
        keyboardFocus = false;

        if (canvasGroup)
        {
            canvasGroup.alpha = fadeAmount;
        }

        if (outline)
        {
            outline.enabled = false;
        }

        if (parent.textOnlyAppearsOnFocus)
        {
            if(text != null)
               text.enabled = false;
        }
    }

    /// <summary>
    /// Unlike Focus, hover never enables the outline; it also pushes this item's title and body
    /// into the breadcrumb information panel.
    /// </summary>
    public virtual void FocusMouse()
    {
        if (keyboardFocus)
        {
            return;
        }

        if (canvasGroup)
        {
            canvasGroup.alpha = 1;
        }

        if (parent.textOnlyAppearsOnFocus)
        {
            if (text != null)
            {
                text.enabled = true;
            }
        }

        UnitySingleton<ManyScreensBreadCrumbs>.instance.SetInfo(GetInformationTitle(), GetInformationBody());
    }

    public virtual void UnFocusMouse()
    {
        if (keyboardFocus)
        {
            return;
        }

        if (canvasGroup)
        {
            canvasGroup.alpha = fadeAmount;
        }

        if (parent.textOnlyAppearsOnFocus)
        {
            if (text != null)
            {
                text.enabled = false;
            }
        }
    }

    public virtual string GetInformationTitle()
    {
        return title;
    }

    public virtual string GetInformationBody()
    {
        return string.Empty;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Locked)
        {
            return;
        }

        // On MutatorsCanvas and VehicleSelectCanvas a click selects in place and shows the
        // outline. Other canvases advance only while this canvas is the active screen.
        if (!(parent is MutatorsCanvas) && !(parent is VehicleSelectCanvas))
        {
            if(parent.IsActiveScreen())
                parent.SelectAndMoveToNextScreen(this, true);
        }
        else
        {
            Select();
            if (outline)
            {
                outline.enabled = true;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Locked)
        {
            return;
        }

        // Hover goes to the parent canvas with this item rather than being handled locally; locked
        // items never report it.
        parent.FocusMouse(this);
    }

    /// <summary>
    /// Pointer exit changes nothing; UnFocusMouse is not called from here.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
    }

    void Update()
    {
        // Polled only in the menu state. prevLockedState starts false, so an item locked from the
        // start gets its overlay from Start. If Locked later flips true, SetLockedVisual runs once
        // and then not again until it flips back.
        if (checkLockedEveryFrame && GameController.instance.state == GameController.State.Menu)
        {
            bool isLocked = Locked;
            if (prevLockedState != isLocked)
            {
                SetLockedVisual();
            }
            prevLockedState = isLocked;
        }
    }

    /// <summary>
    /// Without a lockedImage nothing happens; lockedText is written only when locking, not cleared
    /// on unlock.
    /// </summary>
    void SetLockedVisual()
    {
        if (lockedImage != null)
        {
            if (Locked)
            {
                lockedImage.SetActive(true);
                if (lockedText)
                {
                    lockedText.text = LockedText;
                }
            }
            else
            {
                lockedImage.SetActive(false);
            }
        }
    }
}
