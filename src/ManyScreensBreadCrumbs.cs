/*
 * A singleton breadcrumb bar for the menu screens: a stack of entries, each owning an instantiated
 * GameObject, alternating crumbs and separators. Push and Pop keep a crumb on top, and only the
 * top crumb is drawn in the focus color. The same object drives the information text, the start
 * prompt and the objects hidden on the custom game screen. The custom-screen methods also set
 * static flags on this class and on ManyScreensCanvas before reopening a screen. Start hides the
 * canvas; Show and Hide toggle it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ManyScreensBreadCrumbs : UnitySingleton<ManyScreensBreadCrumbs>
{
    /// <summary>
    /// Separator entries set only gameObject, so their Text fields stay null and Focus and UnFocus
    /// do nothing for them. The title setter stores text upper-cased, so the getter returns the
    /// upper-case form.
    /// </summary>
    public class CrumbItem
    {
        public string title
        {
            get { return txtTitle.text; }
            set { txtTitle.text = value.ToUpper(); }
        }

        public string subTitle
        {
            get { return txtSubTitle.text; }
            set { txtSubTitle.text = value; }
        }

        public BreadCrumbMousePassThru mouseScript;
        public GameObject gameObject;
        public Text txtTitle;
        public Text txtSubTitle;

        public void Focus()
        {
            if( txtTitle != null)
                txtTitle.color = UnitySingleton<ManyScreensBreadCrumbs>.instance.focusColor;

            if(txtSubTitle != null)
                txtSubTitle.color = UnitySingleton<ManyScreensBreadCrumbs>.instance.focusColor;
        }
        public void UnFocus()
        {
            if (txtTitle != null)
                txtTitle.color = UnitySingleton<ManyScreensBreadCrumbs>.instance.unFocusColor;

            if (txtSubTitle != null)
                txtSubTitle.color = UnitySingleton<ManyScreensBreadCrumbs>.instance.unFocusColor;
        }
    }

    Canvas canvas;

    public Text instructions;

    public Text information;

    public Text startText;
    public LocalizedTerm pressToStart;
    public LocalizedTerm pressToReadyUp;
    public GameObject[] objectsToRemoveInCustomGame;

    public RectTransform crumbsParent;
    public GameObject crumb;
    public GameObject seperator;
    /// <summary>
    /// After Push("A") and Push("B") it holds [A, separator, B] with B on top.
    /// </summary>
    Stack<CrumbItem> stack = new Stack<CrumbItem>();

    LayoutGroup layout;

    public Color focusColor;
    public Color unFocusColor;

    [HideInInspector]
    public bool optionsTapped = false;

    public LocalizedTerm customize;
    public LocalizedTerm changeEverything;

    public static bool inCustom;
    public static bool customIsInTheCrumbs;

    private void Start()
    {
        canvas = GetComponent<Canvas>();
        layout = GetComponentInChildren<LayoutGroup>();

        Hide();

        UnitySingleton<ManyScreensBreadCrumbs>.instance.SetStartText(UnitySingleton<ManyScreensBreadCrumbs>.instance.pressToReadyUp);
    }

    public void Show()
    {
        canvas.enabled = true;
    }

    public void Hide()
    {
        canvas.enabled = false;
    }

    public void SetInstructions(string message)
    {
        // Unlike SetTopSubtitle there is no empty check, and Stack.Peek throws
        // InvalidOperationException on an empty stack.
        stack.Peek().subTitle = message;
    }

    public void SetInfo(string title, string message)
    {
        information.text = title.ToUpper() + "\n" + message;
    }

    /// <summary>
    /// The previous crumb is dimmed before the separator and new crumb go on. The new crumb keeps
    /// its prefab's text colors, since Focus is not called on it.
    /// </summary>
    public void Push(string message, ManyScreensCanvas canvas)
    {
        if (stack.Count > 0)
        {
            stack.Peek().UnFocus();
            stack.Push(CreateSeperator());
        }

        stack.Push(CreateCrumb(message, canvas));
    }

    /// <summary>
    /// The first RemoveTop takes the crumb; anything left means a separator sits on top, which is
    /// removed before refocusing. Example: [A, sep, B] becomes [A] with A focused; [A] alone
    /// becomes empty.
    /// </summary>
    public void Pop()
    {
        RemoveTop();
        if (stack.Count > 0)
        {
            RemoveTop();
            stack.Peek().Focus();
        }
    }

    public void SetTopSubtitle(string message)
    {
        if (stack.Count == 0)
        {
            Debug.LogError("Peeking empty stack lol");
            return;
        }

        CrumbItem temp = stack.Peek();
        temp.subTitle = message;
    }

    public void SetTopTitle(string message)
    {
        if (stack.Count == 0)
        {
            Debug.LogError("Peeking empty stack lol");
            return;
        }

        CrumbItem temp = stack.Peek();
        temp.title = message;
    }

    public void SetStartText(string message)
    {
        startText.text = message;
    }

    /// <summary>
    /// The prefab needs children named Title and SubTitle and a BreadCrumbMousePassThru, or a null
    /// reference is hit. The canvas handed to the mouse script can be null, as
    /// EnterCustomGameScreen passes.
    /// </summary>
    CrumbItem CreateCrumb(string title, ManyScreensCanvas canvas)
    {
        GameObject go = Instantiate(crumb, crumbsParent);
        CrumbItem temp = new CrumbItem();
        temp.gameObject = go;
        temp.mouseScript = go.GetComponentInChildren<BreadCrumbMousePassThru>();
        temp.txtTitle = go.transform.Find("Title").GetComponentInChildren<Text>();
        temp.txtSubTitle = go.transform.Find("SubTitle").GetComponentInChildren<Text>();
        temp.title = title;

        temp.mouseScript.canvas = canvas;

        // Forces the layout to be rebuilt at once so the new element is positioned in the same
        // frame.
        RefreshLayout();
        return temp;
    }

    CrumbItem CreateSeperator()
    {
        GameObject go = Instantiate(seperator, crumbsParent);
        RefreshLayout();

        CrumbItem temp = new CrumbItem();
        temp.gameObject = go;

        return temp;
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, while the entry leaves the stack
    /// immediately.
    /// </summary>
    CrumbItem RemoveTop()
    {
        CrumbItem temp = stack.Pop();
        Destroy(temp.gameObject);
        return temp;
    }

    private void RefreshLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(layout.transform as RectTransform);
    }

    public void EnterCustomGameScreen(bool back)
    {
        inCustom = true;
        customIsInTheCrumbs = true;

        for(int i = 0; i < objectsToRemoveInCustomGame.Length; i++)
        {
            objectsToRemoveInCustomGame[i].SetActive(false);
        }

        // Entering fresh pushes a customize crumb with its subtitle. Coming back pops the top
        // crumb pair and refocuses the crumb beneath.
        if (back == false)
        {
            Push(customize, null);
            SetTopSubtitle(changeEverything);
        }
        else
        {
            Pop();
        }
    }

    public void ExitCustomGameScreen(bool back)
    {
        inCustom = false;

        // Only a back exit removes the crumb and clears customIsInTheCrumbs; a forward exit leaves
        // both in place.
        if (back)
        {
            Pop();
            customIsInTheCrumbs = false;
        }

        for (int i = 0; i < objectsToRemoveInCustomGame.Length; i++)
        {
            objectsToRemoveInCustomGame[i].SetActive(true);
        }

        // The static ManyScreensCanvas flags and the main menu state are set before OpenScreen, so
        // the reopened previous screen sees them.
        if (back)
        {
            ManyScreensCanvas.customizeMode = false;
            ManyScreensCanvas.backPressedThisFrame = true;
            ManyScreensCanvas.lastFrameBackWasPressed = Time.frameCount;
            MainMenuCanvas.instance.state = MainMenuCanvas.State.GameModesNew;
            Debug.Log(ManyScreensCanvas.LastScreen);
            ManyScreensCanvas.OpenScreen(ManyScreensCanvas.LastScreen.previousScreen, true, true);
        }
    }

    /// <summary>
    /// Pops crumbs and separators one by one, destroying each, without calling Focus or UnFocus.
    /// </summary>
    public void ClearStack()
    {
        while(stack.Count > 0)
        {
            RemoveTop();
        }
    }
}
