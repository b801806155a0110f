/*
 * Builds and drives a console-style customize menu from GameModifierTable: group tabs across the
 * top, a vertical list of categories for the focused group, a horizontal preset column for each
 * category, and a "deeper" mode that lists the focused category's individual modifiers, each with
 * its own column. Init creates all these objects once, and again after a language change. Update
 * then reads menu input each frame while the customize screen is showing, passes it to navigation
 * methods, and eases the lists and tabs toward their targets. The navigation methods share
 * focusGroup, focusCategory, focusRow, currentCategory, rememberedGroups and deeper, and recompute
 * target offsets through CalculateVerticalOffset. When Online.RPC is set, the server mirrors these
 * navigation calls to clients through UNet client RPCs; the CallRpc and InvokeRpc methods write
 * and read those messages.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static GameController;
using static GamePresets;

///<summary>The NXR version of XMB.</summary>
public class XMBRow : NetworkBehaviour, IListenToLanguageChange
{
    /// <summary>
    /// Set in Awake. The Instance property falls back to a scene search while this is still null.
    /// </summary>
    public static XMBRow instance;

    public const bool ALLOW_SLIDERS = true;

    /// <summary>
    /// While false, Init and GoBackAnim keep the l1 and r1 hints hidden, GoDeeperAnim does not show
    /// them, and NextCategory and PreviousCategory do not pulse them.
    /// </summary>
    private bool enableL1R1Buttons = false;
    public ManyScreensCanvas vehicleSelectScreen;
    public GamePresetSummary summary;
    public Canvas theSummaryCanvas;
    /// <summary>
    /// Set once the last deeper-warning dialog is confirmed. Together with the WARNING_DEEPER
    /// preference, it lets GoDeeper skip the warning sequence for the rest of the session.
    /// </summary>
    bool beenDeeperBefore = false;
    public VideoPlayer videoPlayer;
    public LocalizedTerm[] warningMessages;
    public LocalizedTerm[] warningSliderMessages;
    public LocalizedTerm warningDialogTitle;
    public LocalizedTerm warningDialogOkButton;
    public LocalizedTerm warningDialogGoBackButton;

    public LocalizedTerm randomPerRound;
    public LocalizedTerm randomPerMatch;
    public LocalizedTerm randomPerMatchDescription;
    public LocalizedTerm randomPerRoundDescription;
    public LocalizedTerm randomPerMatchDescriptionPreset;
    public LocalizedTerm randomPerRoundDescriptionPreset;
    public LocalizedTerm goDeeper;
    public LocalizedTerm goDeeperMessage;
    public LocalizedTerm goBack;
    public LocalizedTerm goBackMessage;

    /// <summary>
    /// Distance in local units that verticalContents slides left while going deeper. It is also the
    /// starting width of additionalHorizontal, which SetGoDeeperAX grows to 308 + 308 = 616 once
    /// the slide ends.
    /// </summary>
    const float columnWidth = 308;

    /// <summary>
    /// AtMenuOnly means the screen was opened from the main menu: Back can leave the screen, and
    /// StartGame moves on to vehicle select. Any other value leaves Back unable to exit, uses the
    /// video-area layout in OpenSettingsMidRound, and makes StartGame resume play instead.
    /// </summary>
    public GameModifierRow.Changable currentChangableStatus = GameModifierRow.Changable.AtMenuOnly;

    public RectTransform pivot;
    public RectTransform tabsPivot;
    public RectTransform currentTabPivot;
    public RectTransform verticalContentsContainer;
    public RectTransform verticalContents;
    public RectTransform horiztonalContents;
    public RectTransform horitzontalSubContents;
    public RectTransform additionalHorizontal;

    public MenuButtonPulse upArrow;
    public MenuButtonPulse downArrow;
    public MenuButtonPulse leftArrow;
    public MenuButtonPulse rightArrow;
    public MenuButtonPulse l1;
    public MenuButtonPulse r1;

    /// <summary>
    /// Indexed by global category number. Each entry is the inner "Contents_" transform that holds
    /// that category's modifier items; AddModifierRowItem creates it on first use. Vertical2 moves
    /// the entry for the current category.
    /// </summary>
    public RectTransform[] verticalModifierRows;
    public RectTransform[] verticalCategoryRows;
    /// <summary>
    /// categoryRowObjs and categoryRowGroups run parallel, indexed by global category number, and
    /// both refer to the same instantiated category item. CalculateVerticalOffset rewrites the item
    /// positions, and UpdateCategoryAlphas rewrites the alphas.
    /// </summary>
    private RectTransform[] categoryRowObjs;
    private CanvasGroup[] categoryRowGroups;
    /// <summary>
    /// Holds, for each global category number, the modifier row last focused in it. SetRow writes
    /// it, and GoDeeper and SetCategory read it back, so returning to a category restores its row.
    /// </summary>
    private int[] rememberedGroups;


    /// <summary>
    /// Index into groups. The FocusGroup getter clamps it in place before use.
    /// </summary>
    public int focusGroup = 0;

    /// <summary>
    /// Index within the focused group's categories, not within the global categories array. The
    /// global index is focusCategory + CategoryIndexOffsetFromGroupings: with groups of 3 and 4
    /// categories, focusGroup 1 and focusCategory 2 give global category 5.
    /// </summary>
    public int focusCategory = 0;

    /// <summary>
    /// Index into FocusCategory.modifiers; it is only acted on in deeper mode. Every read of
    /// FocusRow clamps it, and SetRow wraps it.
    /// </summary>
    public int focusRow = 0;

    public GameObject categoryPrefab;
    public GameObject modifierPrefab;

    public RectTransform sliderBarTransform;
    public Image sliderBar;
    public RectTransform sliderDisplayTransform;
    public GameObject sliderDisplay;
    public Text sliderDisplayText;
    public Image sliderLineImage;
    public RectTransform sliderLineTransform;

    public Text descriptionText;

    private GameModifierCategory[] categories;
    private GameModifierGroup[] groups;

    public GameModifierGroup currentGroup;

    /// <summary>
    /// Holds every column Init builds, both CategoryPresetsColumn and ModifierColumn, in creation
    /// order. Update calls CullCheck and UIUpdate on each one every active frame, and RefreshAll
    /// calls Refresh.
    /// </summary>
    [HideInInspector] public List<XMBColumn> rows;

    public CategoryPresetsColumn currentCategory;
    [HideInInspector] public List<CategoryPresetsColumn> categoryColumns;

    public const bool presetsAlsoInSubMenu = false;

    /// <summary>This is the size of one item in the interface, <i>after</i> scaling is applied.</summary>
    public const int CATEGORY_ITEM_HEIGHT = 128;
    public const int MODIFIER_ITEM_WIDTH = 120;
    /// <summary>The general speed of left to right changes</summary>
    public const float HORIZONTAL_SPEED = 0.5f;
    /// <summary>The general speed of up and down changes</summary>
    public const float VERTICAL_SPEED = 0.5f;

    /// <summary>Represent the standard horizontal position of the preset browser.</summary>
    public const int HORIZONTAL_OFFSET = 32;
    /// <summary>Represent the standard vertical position of the preset browser.</summary>
    public const int VERTICAL_OFFSET = 0;

    /// <summary>Represents the speed at which one item fades from.one category preset to another.</summary>
    public const float FADE_SPEED = 1;

    /// <summary>Represent the standard fade speed for the "go deeper button".</summary>
    public const float GO_DEEPER_ANIM_SPEED = 0.25f;
    /// <summary>Represents both the disable alpha individual items and for the disable background alpha.</summary>
    public const float DISABLE_ALPHA = 0.1f;


    /// <summary>Randomly generate pictures when no picture is provided.</summary>
    public bool useRandomWhenNoImage = false;
    /// <summary>Image that displays when no image is provided. Can be set to empty.</summary>
    public Sprite emptyImage;
    /// <summary>Image that displays when the current custom values do not match any preset.</summary>
    public Sprite customImage;
    /// <summary>Image that displays if a row has it's value set to -1, ie the value is random.</summary>
    public Sprite randomImage;
    /// <summary>Image that displays if the current value of a row is a slider value.</summary>
    public Sprite sliderIcon;
    public Sprite lockedIcon;
    /// <summary>Image that displays when it's only applicable to player colour.</summary>
    public Sprite playerColourIcon;


    ///<summary>A list of images that will be randomly applied.</summary>
    public Sprite[] allImagesRandomIHateDorveren;

    /// <summary>
    /// goDeeperImage steps through goDeeperButtonAnimation during the deeper and back animations.
    /// Update enables goDeeperFocus whenever the active column's go-deeper item has focus.
    /// </summary>
    public Image goDeeperImage;
    public Sprite goDeeperIcon;
    public Sprite goDeeperIconHighlight;
    public Image goDeeperFocus;

    // Animation values

    public bool deeper = false;

    /// <summary>The current display mode of the menu.</summary>
    public bool showNames;



    /// <summary>
    /// targetVerticalOffset is the y that verticalContents eases toward, focusCategory * 128.
    /// targetVertical2Offset is the y for the current category's modifier contents, focusRow * 128.
    /// CalculateVerticalOffset sets both.
    /// </summary>
    public float targetVerticalOffset = 0f;
    public float targetVertical2Offset = 0f;

    public GameObject perPlayerButton;

    public Text deeperText;

    public MultiplePlayerSelect customVisual;

    /// <summary>
    /// Init assigns both. GoDeeper switches deeperText to goUpTextValue, and GoUp switches it back.
    /// </summary>
    private string goDeeperTextValue;
    private string goUpTextValue;

    public Sprite[] goDeeperButtonAnimation;


    [HideInInspector]
    public Canvas canvas;

    public GameObject groupTabPrefab;


    /// <summary>
    /// One tab per group, indexed by group number. tabsTargetPos is parallel to it, and Update
    /// eases each tab toward its target.
    /// </summary>
    private RectTransform[] tabs;

    /// <summary>The actual tab icon.</summary>
    public Image currentGroupImage;

    public Text currentGroupText;


    public HorizontalLayoutGroup groupsPivot;

    public HorizontalLayoutGroup groupsPivotLeft;

    /// <summary>
    /// 120 pixels at a screen height of 1080, scaled in proportion: a 1440-pixel-high screen gives
    /// 160. Dividing by 1080f keeps the integer height from truncating the result.
    /// </summary>
    public float groupsOffset { get { return 120 * (Screen.height / 1080f); } }

    /// <summary>
    /// Takes i as a tab's offset from focusGroup, where 0 is the current-tab slot. With
    /// noIconsOnLeft true, as it is initialised, negative offsets wrap to the end of the right-hand
    /// row. For example, with 5 groups and focusGroup 1, tabs 2, 3 and 4 take slots 0, 1 and 2, and
    /// tab 0 (offset -1) takes slot 5 - 1 - 1 = 3. With it false, offset -1 sits at groupsPivotLeft
    /// and each further one steps one groupsOffset to the left.
    /// </summary>
    Vector3 TabPosition(int i)
    {
        if (!noIconsOnLeft)
        {
            if (i<0)
            {
                return groupsPivotLeft.transform.position - new Vector3(groupsOffset, 0) * Mathf.Abs(i + 1);
            }
            else if (i > 0)
            {
                return groupsPivot.transform.position + new Vector3(groupsOffset, 0) * (i - 1);
            }
            //i equals 0
            return currentTabPivot.transform.position;
        }
        if (i < 0)
        {
            return groupsPivot.transform.position + new Vector3(groupsOffset, 0) * (tabs.Length + i - 1);
        }
        else if (i > 0)
        {
            return groupsPivot.transform.position + new Vector3(groupsOffset, 0) * (i - 1);
        }
        //i equals 0
        return currentTabPivot.transform.position;
    }

    Vector3[] tabsTargetPos;
    /// <summary>
    /// Selects which branches UpdateCategoryAlphas uses for the categories around the focused one
    /// while deeper.
    /// </summary>
    bool showAboveAndBelowInDeeper = false;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Searches the scene when instance is still null, for example for a caller that runs before
    /// this object's Awake.
    /// </summary>
    public static XMBRow Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<XMBRow>();

            return instance;
        }
    }


    /// <summary>
    /// True if the main menu has already warned, the WARNING_CUSTOMIZE preference is 1, or warnings
    /// are turned off globally.
    /// </summary>
    public bool hasWarned
    {
        get { return MainMenuCanvas.instance.warned || UserPrefs.GetInt("WARNING_CUSTOMIZE", 0) == 1 || !Globals.showWarnings; }
    }

    /// <summary>
    /// Caches the Canvas on first use. The result reflects canvas.enabled, not whether the
    /// GameObject is active.
    /// </summary>
    public bool open
    {
        get
        {
            if (canvas == null)
            {
                canvas = GetComponent<Canvas>();
            }
            return canvas.enabled;
        }
    }


    private bool neverBeenOpened = true;

    public void CloseIfFakeOpened()
    {
    }

    private bool noIconsOnLeft = true;

    public Sprite noImage
    {
        // With useRandomWhenNoImage set, each call may return a different sprite, and
        // allImagesRandomIHateDorveren must not be empty.
        get { return useRandomWhenNoImage ? allImagesRandomIHateDorveren[UnityEngine.Random.Range(0, allImagesRandomIHateDorveren.Length)] : emptyImage; }
    }

    /// <summary>
    /// Caches canvas before Init. Update reads canvas.enabled with no null check, so Start must
    /// have run before the first Update.
    /// </summary>
    void Start()
    {
        canvas = GetComponent<Canvas>();

        Init();
    }


    private float goDeeperAlpha = 1;

    /// <summary>
    /// Rebuilds the whole menu, because item labels are written into the instantiated prefabs only
    /// when Init builds them.
    /// </summary>
    public void OnLanguageChange(Language newLanguage)
    {
        Init();
    }

    /// <summary>
    /// Tears down the previous build, then walks GameModifierTable.instance.rows in order to create
    /// tabs, category items, preset columns, modifier items and modifier columns. It starts a new
    /// category when the parent's _GoName changes, but takes that category from
    /// categories[counter]. The table therefore needs each category's rows to be contiguous and in
    /// the same order as its categories array, with each group's categories contiguous. groups must
    /// not be empty.
    /// </summary>
    private void Init()
    {
        goDeeperTextValue = "More Options";
        goUpTextValue = "Less Options";

        // Cleanup for a rebuild. On the first call from Start all of these are still null, so
        // nothing is destroyed.
        if (rows != null)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                XMBColumn column = rows[i];
                if (column != null)
                Destroy(column.gameObject);
            }
            rows.Clear();
        }
        if (verticalModifierRows != null)
        {
            for (int i = 0; i < verticalModifierRows.Length; i++)
            {
                RectTransform row = verticalModifierRows[i];
                if (row != null)
                {
                    Destroy(row.gameObject);
                }
            }
        }
        if (categoryRowObjs != null)
        {
            for (int i = 0; i < categoryRowObjs.Length; i++)
            {
                RectTransform row = categoryRowObjs[i];
                Destroy(row.gameObject);
            }
        }
        if (categoryRowGroups != null)
        {
            for (int i = 0; i < categoryRowGroups.Length; i++)
            {
                CanvasGroup row = categoryRowGroups[i];
                Destroy(row.gameObject);
            }
        }
        // The capacity is based on the row count, but category columns are added to this list as
        // well, so it can grow past it.
        rows = new List<XMBColumn>(GameModifierTable.instance.rows.Length);
        categories = GameModifierTable.instance.categories;
        groups = GameModifierTable.instance.groups;
        verticalModifierRows = new RectTransform[categories.Length];
        verticalCategoryRows = new RectTransform[categories.Length];
        categoryRowObjs = new RectTransform[categories.Length];
        categoryRowGroups = new CanvasGroup[categories.Length];
        rememberedGroups = new int[categories.Length];

        if (tabs != null)
        {
            for (int i = 0; i < tabs.Length; i++)
            {
                if (tabs[i] != null)
                {
                    Destroy(tabs[i].gameObject);
                }
            }
        }
        tabs = new RectTransform[groups.Length];
        tabsTargetPos = new Vector3[groups.Length];
        l1.gameObject.SetActive(false);
        r1.gameObject.SetActive(false);

        deeperText.text = goDeeperTextValue;
        this.currentGroup = groups[0];
        string currentCategoryName = string.Empty;
        // counter is the global category index and groupCounter the group index; both start at -1
        // so the first new one becomes 0. counterCategoryPreset counts rows within a category, and
        // categoryPresetN counts categories within a group, which sets their starting y.
        int counter = -1;
        int groupCounter = -1;
        int counterCategoryPreset = 0;
        int categoryPresetN = 0;
        CategoryPresetsColumn currentCategoryPresetsGameObject = null;
        GameModifierGroup currentGroup = null;
        categoryColumns = new List<CategoryPresetsColumn>();
        for (int i = 0; i < GameModifierTable.instance.rows.Length; i++)
        {
            GameModifierRow row = GameModifierTable.instance.rows[i];
            // The category comes from the row's parent transform and is stored on the row.
            // Category changes are detected by comparing names, so two adjacent categories with
            // the same _GoName would be treated as one.
            GameModifierCategory category = row.transform.parent.GetComponent<GameModifierCategory>();
            string newCategoryName =
                category._GoName;
            row.category = category;

            // On the first row currentGroup is null, so Equals returns false and the first group
            // tab is always added here.
            if (!category.group.Equals(currentGroup))
            {
                currentGroup = category.group;
                categoryPresetN = 0;
                groupCounter++;
                AddGroupTabItem(currentGroup, groupCounter);
            }

            // A new category builds its presets column and its vertical item. The item starts at
            // index-within-group * -128, so the third category of a group starts at y -256.
            if (!newCategoryName.Equals(currentCategoryName))
            {
                //New row found
                counterCategoryPreset = 0;
                counter++;
                GameModifierCategory c = categories[counter];
                c.categoryNumber = counter;
                currentCategoryPresetsGameObject = AddCategoryRow(c, counter);
                currentCategoryPresetsGameObject.category = newCategoryName;
                categoryColumns.Add(currentCategoryPresetsGameObject);
                RectTransform t = AddCategoryPresetRowItem(c, counter, groupCounter);
                t.localPosition = new Vector2(0, GetCategoryYPosition(categoryPresetN));
                categoryPresetN++;
                t.ForceUpdateRectTransforms();
                categoryRowObjs[counter] = t;
                categoryRowGroups[counter] = t.GetComponent<CanvasGroup>();

                currentCategoryName = newCategoryName;
            }
            // Modifier items stack down the category's container at 128 per row. The matching
            // ModifierColumn is created inactive; rowNumber ties it to that item.
            RectTransform rowItem = AddModifierRowItem(GameModifierTable.instance.rows[i], counterCategoryPreset, counter, groupCounter);
            rowItem.localPosition = new Vector2(0, -CATEGORY_ITEM_HEIGHT * counterCategoryPreset);
            rowItem.ForceUpdateRectTransforms();

            ModifierColumn rowobj = AddModifierRow(row, counter);
            rowobj.category = newCategoryName;
            rowobj.categoryPresetColumn = currentCategoryPresetsGameObject;
            rowobj.rowNumber = counterCategoryPreset;
            counterCategoryPreset++;

        }

        UpdateCurrentGroup();
        UpdateCustomVisual();

        // Offline or as host, Init selects group 0 and snaps the lists into place. A client only
        // resets its category focus to 0.
        if (!Online.isOnline || MyNetworkManager.instance.isHost)
        {
            SetGroup(0, true);
            currentCategory = FocusCategory.column;
            UpdateCurrentGroup();
            CalculateVerticalOffset();
            JumpToTarget(); //sets to the default position

        }
        else
        {
            focusCategory = 0;
            currentCategory = FocusCategory.column;
        }

        GetComponent<CanvasZoomer>().Init();
    }

    /// <summary>
    /// Only acts in the Customize menu state. The first call builds the status bar buttons, using a
    /// null buttonPerPlayer as the sign they don't exist yet; later calls only update visibility.
    /// </summary>
    public void SetButtons()
    {

		if (MainMenuCanvas.instance.state != MainMenuCanvas.State.Customize)
		{
			return;
		}

        if (buttonPerPlayer == null)
        {
            SetupStatusBar();
        }
        else
        {
            UpdateStatusBar();

        }
    }

    private void UpdateStatusBar()
    {
        // Back is listed only in AtMenuOnly mode, the only mode in which Update lets Back leave
        // the screen.
        buttonBack.Visible = currentChangableStatus == GameModifierRow.Changable.AtMenuOnly;
        // Customise is offered only outside deeper mode, and only while the focused modifier row's
        // column does not have its go-deeper item focused.
        buttonCustomise.Visible = !deeper && FocusRow.column != null && !FocusRow.column.goDeeperFocussed;

        if (buttonShowNames)
        {
            buttonShowNames.SetTitle(showNames ? UnitySingleton<StatusBar>.instance.untoggleDetailedView : UnitySingleton<StatusBar>.instance.toggleDetailedView);
        }
        // pp and sl start hidden and are only set while focus is off the go-deeper item. In deeper
        // mode both depend on the focused modifier row. Outside it, per-player depends on the
        // category's canBeSetPerPlayer, and the slider button stays hidden.
        bool pp = false;
        bool sl = false;
		// Should not show in the 'go deeper' option
		if (FocusRow.column != null && ! FocusRow.column.goDeeperFocussed)
		{
			if (deeper)
			{
				if (FocusRow.usesPerPlayerSettings)
				{
					pp = true;
				}

				if (FocusRow.isSlider)
				{
					sl = true;
				}
			}
			else if (currentCategory!=null && currentCategory.categoryObj.canBeSetPerPlayer)
			{
				pp = true;
			}
		}
		buttonPerPlayer.Visible = pp;
        buttonSlider.Visible = sl;

    }



	/// <summary>
	/// Sets StartGame and Select as the status bar's main actions, creates the remaining buttons
	/// and stores them in the fields below, then applies visibility at once.
	/// </summary>
	private void SetupStatusBar()
    {

		UnitySingleton<StatusBar>.instance.SetActions(
			new ActionButton(Platform.MenuActionSet.StartGame, UnitySingleton<StatusBar>.instance.readyUp, null),
			Platform.MenuActionSet.Select
		);


        buttonBack = UnitySingleton<StatusBar>.instance.CreateAction(Platform.MenuActionSet.Back);
        buttonCustomise = UnitySingleton<StatusBar>.instance.CreateAction(Platform.MenuActionSet.Customise);
        buttonShowNames = UnitySingleton<StatusBar>.instance.CreateAction(Platform.MenuActionSet.MoreInfo);

        buttonReset = UnitySingleton<StatusBar>.instance.CreateAction(new ActionButton(Platform.MenuActionSet.Reset, UnitySingleton<StatusBar>.instance.reset));

        buttonPerPlayer = UnitySingleton<StatusBar>.instance.CreateAction(new ActionButton(Platform.MenuActionSet.PPUp, UnitySingleton<StatusBar>.instance.perPlayer));
        buttonSlider = UnitySingleton<StatusBar>.instance.CreateAction(new ActionButton(Platform.MenuActionSet.Slider, UnitySingleton<StatusBar>.instance.slider));
        UpdateStatusBar();

    }

    StatusBarButton buttonPerPlayer;
    StatusBarButton buttonSlider;
    StatusBarButton buttonBack;
    StatusBarButton buttonShowNames;
    StatusBarButton buttonCustomise;
    StatusBarButton buttonReset;




    bool annoyingCheck = false;

    /// <summary>
    /// Counts frames while the customize screen is open. Update ignores all input and animation for
    /// the first three.
    /// </summary>
    [HideInInspector]
    public int framesSinceOpen;

    /// <summary>
    /// A one-frame request: the next Update that gets past the opening frames snaps both vertical
    /// offsets instead of easing them. The end of Update clears it.
    /// </summary>
    private bool jumpToTarget;

    [HideInInspector]
    public bool earlyOpen;

    public GameObject blackBehindVideo;

    /// <summary>
    /// The column last given focus by UpdateCurrentGroup: a category column outside deeper mode, or
    /// the focused modifier column in it. ToggleSlider and StartGame send slider state to it.
    /// </summary>
    private XMBColumn FocusColumn;

    /// <summary>
    /// While true, Update skips vertical and group navigation. Left and right still go to the
    /// focused column.
    /// </summary>
    public bool sliderOpen;

    public List<GameObject> cachedObjs;
    public List<GameObject> cachedSliderObjs;

    ///<summary>Update is called once per frame</summary>
    void Update()
    {
        // Keeps the summary canvas shown and hidden together with this one.
        if (canvas.enabled != theSummaryCanvas.enabled)
        {
            theSummaryCanvas.enabled = canvas.enabled;
        }


        // Reset every frame, so the flag is true only for the frame in which Back left this
        // screen.
        MainMenuCanvas.instance.backPressedInCustomizeScreen = false;

		// All input handling and animation run only while the game is in the menu, this canvas is
		// enabled and the main menu is in Customize. Otherwise only the jumpToTarget reset at the
		// end runs.
		if (
			GameController.instance.state == GameController.State.Menu
		    && canvas.enabled && MainMenuCanvas.instance.state == MainMenuCanvas.State.Customize
		)
		{
			if (open)
			{
				framesSinceOpen++;
                // This early return also skips the animation below and the jumpToTarget reset, so
                // a pending jump stays set until the first processed frame. Frame 4 arms the
                // complete-control trophy flag once per opening.
                if (framesSinceOpen < 4)
                {
                    return; //don't process anything while entering/exiting a menu.
                }
                if (framesSinceOpen==4)
                {
                    GameController.instance.awardCompleteControlTrophyOnStartGame = true;
                }
				if (Platform.MasterDevice != null  && GameController.instance.weAreInControl)
				{
					// Back leaves the screen only when not deeper and in AtMenuOnly mode. Leaving
					// clears all four trophy flags. Inside the custom-game flow it disables the
					// canvas and exits that screen; otherwise the main menu steps back and sets
					// backPressedInCustomizeScreen.
					if (
						Back() 
						&& ! deeper
					    && currentChangableStatus == GameModifierRow.Changable.AtMenuOnly
					)
					{
                        GameController.instance.awardCompleteControlTrophyOnStartGame = false;
                        GameController.instance.awardFairnessThroughInequalityTrophyOnStartGame = false;
                        GameController.instance.awardWheeeeeeeTrophyOnStartGame = false;
                        GameController.instance.awardOptionsAllTheWayDownTrophyOnStartGame = false;
						if (ManyScreensBreadCrumbs.inCustom)
						{
							canvas.enabled = false;
							UnitySingleton<ManyScreensBreadCrumbs>.instance.ExitCustomGameScreen(true);
						}
						else
						{
							MainMenuCanvas.instance.Back(false);
							MainMenuCanvas.instance.backPressedInCustomizeScreen = true;
						}
					}

					// index records the focus before a move and is compared with it afterwards.
					// isPos is true when nothing changed, and isRealDir is true when focus moved
					// against the pressed direction. For example, Down on the last of 5 categories
					// (global 4) wraps through SetCategory(5) to 0, and 0 < 4 makes isRealDir
					// true.
					bool directionForSound = false;
					MenuButtonPulse pulse = null;
					int index = 0;
					bool isVer = false;
					bool isHor = false;
					bool isCat = false;
					bool isX = false;
					bool isY = false;
					bool isG = false;
					bool isRealDir = false;
					bool isPos = false;
					bool isGoDeep = false;
					if (Platform.MenuActionSet.StartGame.WasPressed)
					{
						StartGame();
					}
					// Regular navigation
					if (Right())
					{
						isHor = true;
						pulse = rightArrow;
						if (deeper)
						{
							index = FocusRow.column.focusItem;
							NextItem();
						}
						else
						{
							isCat = true;
							index = currentCategory.focusItem;
							NextCategoryPreset();
						}
					}
					if (Left())
					{
						isHor = true;
						directionForSound = true;
						pulse = leftArrow;
						if (deeper)
						{
							index = FocusRow.column.focusItem;
							PreviousItem();
						}
						else
						{
							isCat = true;
							index = currentCategory.focusItem;
							PreviousCategoryPreset();
						}
					}
					// Restores the preset defaults, then refreshes focus and the status bar so
					// they match the new values.
					if (buttonReset && buttonReset.WasPressed)
					{
						UnitySingleton<GamePresets>.instance.ResetToDefault();
                        UpdateCurrentGroup();
					}
					// Group changes set neither isHor nor isVer, so they play no navigation sound
					// in the block below.
					if(!sliderOpen){
						if (Down())
						{
							isVer = true;
							pulse = upArrow;
							if (deeper)
							{
								isX = true;
								index = focusRow;
								NextRow();
							}
							else
							{
								isY = true;
								index = currentCategory.categoryNumber;
								NextCategory();
							}
						}
						if (Up())
						{
							isVer = true;
							directionForSound = true;
							pulse = downArrow;
							if (deeper)
							{
								isX = true;
								index = focusRow;
								PreviousRow(false);
							}
							else
							{
								isY = true;
								index = currentCategory.categoryNumber;
								PreviousCategory(false);
							}
						}
						if (Platform.MenuActionSet.NextGroup.WasPressed)
						{
							isG = true;
							NextGroup();
						}
						if (Platform.MenuActionSet.PreviousGroup.WasPressed)
						{
							isG = true;
							PreviousGroup(false);
						}
					}

					if(isHor || isVer){

						if(isG){
						}
						else if(isCat){

							isPos = currentCategory.focusItem == index;
							if (directionForSound)
							{
								isRealDir = (currentCategory.focusItem > index);
							}
							else
							{
								isRealDir = (currentCategory.focusItem < index);
							}


						}
						else if (isY){

							isPos = currentCategory.categoryNumber == index;
							if (directionForSound)
							{
								isRealDir = (currentCategory.categoryNumber > index);
							}
							else
							{
								isRealDir = (currentCategory.categoryNumber < index);
							}
						}
						else if (isX){

							isPos = focusRow == index;
							if (directionForSound)
							{
								isRealDir = focusRow > index;
							}
							else
							{
								isRealDir = focusRow < index;
							}
						}
						else
						{

							isPos = FocusRow.column.focusItem == index;
							if (directionForSound)
							{
								isRealDir = FocusRow.column.focusItem > index;
							}
							else
							{
								isRealDir = FocusRow.column.focusItem < index;
							}
						}


						// Tells the sound hook whether focus landed on the go-deeper item of the
						// active column.
						if(deeper){
							isGoDeep = FocusRow.column.goDeeperFocussed;
						}else{
							isGoDeep = currentCategory.goDeeperFocussed;
						}

						UnitySingleton<MenuSoundHooks>.instance.Navigate (isRealDir, isPos, isY, isX, isGoDeep);
                        // The arrow pulses only when focus actually moved. pulse is never null
                        // here, because every branch that sets isHor or isVer also assigns it.
                        if (!isPos)
						{
							pulse.Pulse();
						}

					}
					// The slider works as hold-to-use: a press opens it while closed, and a
					// release closes it while open.
					if ((Platform.MenuActionSet.Slider.WasPressed && !sliderOpen)
					    ||
					    (Platform.MenuActionSet.Slider.WasReleased && sliderOpen))
					{
						ToggleSlider();
					}
					if (Platform.MenuActionSet.MoreInfo.WasPressed)
					{
						showNames = !showNames;
						SetButtons();
					}

					// The customise shortcut is ignored on the frame the settings button was
					// pressed, and for inputThreshold frames after the last settings press.
					if (SettingsShortCut() && !ManyScreensCanvas.settingsPressedThisFrame
						&& (Time.frameCount - ManyScreensCanvas.lastFrameSettingsPressed) > ManyScreensCanvas.inputThreshold)
					{
						GoDeeper();
					}

					// Back here only steps out of deeper mode. The earlier Back branch requires
					// not deeper, and GoUp returns at once when not deeper, so one press does only
					// one of the two.
					if (Back())
					{
						GoUp();
					}

				}
			}
			else
			{
				framesSinceOpen = 0;
			}

			if (deeper)
			{
				goDeeperFocus.enabled = FocusRow.column.goDeeperFocussed;
			}
			else
			{
				goDeeperFocus.enabled = currentCategory.goDeeperFocussed;
			}

			// ANIMATION
			UpdateCategoryAlphas();

			// Each frame moves halfway to the target, rounding toward it so integer steps land
			// exactly. From 0 to 256 the offsets run 128, 192, 224, 240, 248, 252, 254, 255, 256.
			// After that newOffset is approximately equal to the target, so nothing more is
			// written.
			if (jumpToTarget)
			{
				SetVerticalOffset(targetVerticalOffset);
			}
			else
			{
				//animate
				float currentOffset = GetVerticalOffset();
				var newOffset = Mathf.Lerp(currentOffset, targetVerticalOffset, VERTICAL_SPEED);
				if (!Mathf.Approximately(newOffset, targetVerticalOffset))
				{
					if (currentOffset < targetVerticalOffset)
					{
						SetVerticalOffset(Mathf.CeilToInt(newOffset));
					}
					else
					{
						SetVerticalOffset(Mathf.FloorToInt(newOffset));
					}
				}
			}

			bool justJump = false;

			if (justJump)
			{
				for (int i = 0; i < tabs.Length; i++)
				{

					tabs[i].transform.position	= tabsTargetPos[i] ;
				}
			}
			else
			{
				//animate

				for (int i = 0; i < tabs.Length; i++)
				{

					Vector3 newPosition = Vector3.Lerp(tabs[i].transform.position,
					                                   tabsTargetPos[i] , VERTICAL_SPEED);

					if (!Mathf.Approximately((newPosition - tabsTargetPos[i]).magnitude, 0))
					{
						tabs[i].transform.position = newPosition;
					}
				}
			}

			// The same easing as above, applied to the current category's modifier list through
			// Vertical2.
			if (jumpToTarget)
			{
				SetVertical2Offset(targetVertical2Offset);
			}
			else
			{
				//animate
				float currentOffset = GetVertical2Offset();
				var newOffset = Mathf.Lerp(currentOffset, targetVertical2Offset, VERTICAL_SPEED);
				if (!Mathf.Approximately(newOffset, targetVertical2Offset))
				{
					if (currentOffset < targetVertical2Offset)
					{
						SetVertical2Offset(Mathf.CeilToInt(newOffset));
					}
					else
					{
						SetVertical2Offset(Mathf.FloorToInt(newOffset));
					}
				}
			}

			// Only the focused category's modifier container is active, and only in deeper mode.
			// Every other container is switched off.
			for (int i = 0; i < verticalModifierRows.Length; i++)
			{
				EnableModifierRow(i, deeper && i == currentCategory.categoryNumber);
			}

			// Every column runs its own culling and per-frame UI update, including columns whose
			// GameObjects are inactive.
			for (int i = 0; i < rows.Count; i++)
			{
				XMBColumn column = rows[i];
				column.CullCheck();
				column.UIUpdate();
			}
		}
		// Cleared on every Update that reaches this point, even when the screen is not active, so
		// a jump requested while the screen is not showing is dropped.
		jumpToTarget = false;
	}



	/// <summary>
	/// Skips missing containers, since AddModifierRowItem creates them only for categories that
	/// have rows. SetActive is called only when the state actually changes.
	/// </summary>
	private void EnableModifierRow(int i, bool visible)
	{
		if (verticalModifierRows[i]==null)
		{
			return;
		}

		GameObject g = verticalModifierRows[i].gameObject;
		if (visible)
		{
			if (!g.activeSelf)
			{
				g.SetActive(true);
			}
		}
		else
		{
			if (g.activeSelf)
			{
				g.SetActive(false);
			}
		}
	}

	private void EnableCategoryRow(int i, bool visible)
	{
		GameObject g = categoryRowObjs[i].gameObject;
		if (visible)
		{
			if (!g.activeSelf)
			{
				g.SetActive(true);
			}
		}
		else
		{
			if (g.activeSelf)
			{
				g.SetActive(false);
			}
		}
	}



	private float GetVerticalOffset()
	{
		return verticalContents.localPosition.y;
	}

	private void SetVerticalOffset(float val)
	{
		Vector3 v = verticalContents.localPosition;
		v.y = val;
		verticalContents.localPosition = v;
	}

	/// <summary>
	/// The modifier contents of the current category, looked up by its global categoryNumber. It
	/// can be null, so both the getter and the setter below check it.
	/// </summary>
	private RectTransform Vertical2
	{
		get { return verticalModifierRows[currentCategory.categoryNumber]; }
	}


	private float GetVertical2Offset()
	{
		if (Vertical2 == null)
		{
			return 0;
		}
		return Vertical2.localPosition.y;
	}

	private void SetVertical2Offset(float val)
	{
		if (Vertical2 == null)
		{
			return;
		}
		Vector3 v = Vertical2.localPosition;
		v.y = val;
		Vertical2.localPosition = v;
	}

	public void RefreshAll()
	{
		foreach (XMBColumn c in rows)
		{
			c.Refresh();
		}
		PerPlayerVehicleSetting.RefreshAllDisplays();
	}

	/// <summary>
	/// The getter writes the clamped value back into focusGroup: with 5 groups, a focusGroup of 7
	/// becomes 4.
	/// </summary>
	private GameModifierGroup FocusGroup
	{
		get
		{
			focusGroup = Mathf.Clamp(focusGroup, 0, groups.Length - 1);

			return groups[focusGroup];
		}
	}

	/// <summary>
	/// Clamps focusCategory in place to the focused group's range, then indexes that group's own
	/// categories array.
	/// </summary>
	private GameModifierCategory FocusCategory
	{
		get
		{
			focusCategory = Mathf.Clamp(focusCategory, 0,CategoriesForGroup.Length - 1);

            return CategoriesForGroup[focusCategory];
		}
	}

	/// <summary>
	/// Clamps focusRow in place to the focused category's modifiers, so out-of-range values read as
	/// the first or last row.
	/// </summary>
	private GameModifierRow FocusRow
	{
		get
		{
			focusRow = Mathf.Clamp(focusRow, 0, FocusCategory.modifiers.Length - 1);
			return FocusCategory.modifiers[focusRow];
		}
	}

	private GameModifierCategory[] CategoriesForGroup
	{
		get
		{
			GameModifierGroup currentTab = FocusGroup;

			return currentTab.categories;
		}
	}

	/// <summary>
	/// Sums the category counts of all groups before focusGroup. With groups of 3, 4 and 2
	/// categories and focusGroup 2 it returns 7, the global index of that group's first category.
	/// </summary>
	private int CategoryIndexOffsetFromGroupings
	{
		get
		{
			int ctr = 0;

			for (int i=0; i<focusGroup; i++)
			{
				ctr += groups[i].categories.Length;
			}

			return ctr;
		}
	}

	/// <summary>
	/// The handlers share one pattern. A server-side call with Online.RPC set sends the matching
	/// ClientRpc before acting locally. On receipt the handler passes Online.RPC as fromRPC, and
	/// each method returns at once when fromRPC is true, so a received call never sends another
	/// RPC.
	/// </summary>
	[ClientRpc]
	private void RpcGoDeeper()
	{
		GoDeeper(Online.RPC);
	}

	public void GoDeeper(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (Online.RPC && !fromRPC)
		{
			CallRpcGoDeeper();
		}
		// The first go-deeper of a session shows the chain of warning dialogs, unless warnings are
		// off or the WARNING_DEEPER preference is already 1. The return below means this call does
		// not go deeper itself.
		if (Globals.showWarnings && !beenDeeperBefore && UserPrefs.GetInt(WARNINGS_KEY, 0) == 0)
		{
			ScreenManager.PGScreen[] warnings = new ScreenManager.PGScreen[warningMessages.Length];
			for (int i = 0; i < warnings.Length; ++i)
			{
				// A C# for loop shares one i across iterations, so each lambda needs its own copy.
				// Without it every OK button would see warnings.Length.
				int tempI = i;
				warnings[i] = ScreenManager.PGScreen.Create(warningDialogTitle, warningMessages[i], ScreenManager.ScreenType.Dialog, false);
				warnings[i].AddAction(Platform.MenuActionSet.Select, warningDialogOkButton, screen =>
				{
					// OK on dialog i opens dialog i + 1. OK on the last one saves the preference,
					// clears the screens and calls GoDeeper again, which now passes the gate
					// because beenDeeperBefore is true.
					if (tempI < warnings.Length - 1)
					{
						UnitySingleton<ScreenManager>.instance.Add(warnings[tempI + 1], true);
					}
					else
					{
						beenDeeperBefore = true;
						UserPrefs.SetInt(WARNINGS_KEY, 1);
						UserPrefs.Save();
						UnitySingleton<ScreenManager>.instance.Clear();
						GoDeeper();
					}
				}, ScreenManager.DialogSoundType.Select);
				warnings[i].AddStandardBackAction(warningDialogGoBackButton);
			}
			UnitySingleton<ScreenManager>.instance.Add(warnings[0], true);
			return;
		}
		if (deeper)
		{
			return;
		}
		deeper = true;
		deeperText.text = goUpTextValue;
		// Restores the row last used in this category. deeper must already be true at this point,
		// because SetRow calls UpdateCurrentGroup, which then focuses the modifier column instead
		// of only the category.
		SetRow(rememberedGroups[currentCategory.categoryNumber]);
		FocusRow.column.UpdateDescriptionText();
		StartCoroutine(GoDeeperAnim());
		UpdateCurrentGroup();
		UnitySingleton<MenuSoundHooks>.instance.EnteredDeepCustomization();
		GameController.instance.awardOptionsAllTheWayDownTrophyOnStartGame = true;
	}

	[ClientRpc]
	private void RpcGoUp()
	{
		GoUp(Online.RPC);
	}

	/// <summary>
	/// Mirrors GoDeeper without any warnings. focusRow is not reset; rememberedGroups already holds
	/// it for the next visit.
	/// </summary>
	public void GoUp(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (Online.RPC && !fromRPC)
		{
			CallRpcGoUp();
		}
		if (!deeper)
		{
			return;
		}
		deeper = false;
		deeperText.text = goDeeperTextValue;
		StartCoroutine(GoBackAnim());
		UpdateCurrentGroup();
		UnitySingleton<MenuSoundHooks>.instance.ExittedDeepCustomization();
	}

	/// <summary>
	/// Sets goDeeperAlpha to 0 so UpdateCategoryAlphas fades the other categories, then eases the
	/// slide one frame at a time. x runs 154, 231, 269.5, 288.75, 298.375, then snaps to 308;
	/// horizT runs 0.5, 0.75, 0.875, 0.9375, then snaps to 1. The loop also stops once deeper turns
	/// false.
	/// </summary>
	private IEnumerator GoDeeperAnim()
	{
		if (enableL1R1Buttons)
		{
			r1.gameObject.SetActive(true);
			l1.gameObject.SetActive(true);
		}
		float x = 0;
		float a = 1;
		float horizT = 0;
		int animFrame = 0;
		goDeeperAlpha = 0;
		while (deeper && (!Mathf.Approximately(x, columnWidth) || !Mathf.Approximately(a, 0) || !Mathf.Approximately(horizT, 1)))
		{
			x = MoveTowards(x, columnWidth, GO_DEEPER_ANIM_SPEED);
			a = MoveTowards(a, 0, GO_DEEPER_ANIM_SPEED);
			horizT = MoveTowards(horizT, 1, GO_DEEPER_ANIM_SPEED);
			if (x > 298)
			{
				x = columnWidth;
			}
			if (a < 10)
			{
				a = 0;
			}
			if (horizT > 0.9f)
			{
				horizT = 1;
			}
			SetGoDeeperAX(a, x, horizT);
			// The frame index is clamped, so once the animation passes the last sprite, that
			// sprite stays shown.
			goDeeperImage.sprite = goDeeperButtonAnimation[Mathf.Clamp(animFrame, 0, goDeeperButtonAnimation.Length - 1)];
			animFrame++;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// The reverse slide. It restores goDeeperAlpha to 1 and counts sprite frames down from the
	/// last. x runs 154, 77, 38.5, 19.25, 9.625, then snaps to 0; horizT reaches 0.0625 and snaps
	/// to 0. Unlike GoDeeperAnim, it does not check deeper.
	/// </summary>
	private IEnumerator GoBackAnim()
	{
		r1.gameObject.SetActive(false);
		l1.gameObject.SetActive(false);
		float x = columnWidth;
		float a = 0;
		float horizT = 1;
		int animFrame = goDeeperButtonAnimation.Length - 1;
		goDeeperAlpha = 1;
		while (!Mathf.Approximately(x, 0) || !Mathf.Approximately(a, 1) || !Mathf.Approximately(horizT, 0))
		{
			x = MoveTowards(x, 0, GO_DEEPER_ANIM_SPEED);
			a = MoveTowards(a, 1, GO_DEEPER_ANIM_SPEED);
			horizT = MoveTowards(horizT, 0, GO_DEEPER_ANIM_SPEED);
			if (x < 10)
			{
				x = 0;
			}
			if (a > 0.9f)
			{
				a = 1;
			}
			if (horizT < 0.1f)
			{
				horizT = 0;
			}
			SetGoDeeperAX(a, x, horizT);
			goDeeperImage.sprite = goDeeperButtonAnimation[Mathf.Clamp(animFrame, 0, goDeeperButtonAnimation.Length - 1)];
			animFrame--;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Takes one Lerp step covering the speed fraction of the remaining gap. With round true and a
	/// whole-number target, a result within float tolerance is rounded toward the target, for
	/// example 0.9999999 to 1. With round false it only approaches: from 1 toward 0.1 at speed 0.5
	/// it gives 0.55, 0.325, 0.2125 and so on.
	/// </summary>
	public static float MoveTowards(float original, float target, float speed, bool round = true)
	{
		float value = original;
		float newValue = Mathf.Lerp(value, target, speed);
		value = newValue;
		if (round && Mathf.Approximately(newValue, target))
		{
			if (value < target)
			{
				value = Mathf.CeilToInt(newValue);
			}
			else
			{
				value = Mathf.FloorToInt(newValue);
			}
		}
		return value;
	}

	/// <summary>
	/// Maps the animation values to the layout. x shifts verticalContents left and widens
	/// additionalHorizontal. horizT slides the modifier columns in from 1200 to 0 while the preset
	/// columns slide out from 0 to -4800. At horizT 0.5 they sit at 600 and -2400; at x 154 the
	/// width is 462.
	/// </summary>
	private void SetGoDeeperAX(float a, float x, float horizT)
	{
		Vector3 v = verticalContents.localPosition;
		v.x = -x;
		verticalContents.localPosition = v;
		v = horitzontalSubContents.localPosition;
		v.x = Mathf.Lerp(1200, 0, horizT);
		horitzontalSubContents.localPosition = v;
		v = horiztonalContents.localPosition;
		v.x = Mathf.Lerp(0, -4800, horizT);
		horiztonalContents.localPosition = v;
		Vector2 size = additionalHorizontal.sizeDelta;
		size.x = columnWidth + x;
		additionalHorizontal.sizeDelta = size;
	}

	/// <summary>
	/// The order of the checks matters. The focused category eases to 1. In deeper mode the next
	/// one below is either eased to 0.5 or hidden. Outside deeper mode, categories whose Filter
	/// fails ease to DISABLE_ALPHA. Everything else takes goDeeperAlpha, which is 0 while deeper
	/// and 1 otherwise. Categories outside the focused group give relative indices out of range and
	/// reach the later checks.
	/// </summary>
	private void UpdateCategoryAlphas()
	{
		for (int i = 0; i < categoryRowGroups.Length; i++)
		{
			if (i - CategoryIndexOffsetFromGroupings == focusCategory)
			{
				categoryRowGroups[i].alpha = MoveTowards(categoryRowGroups[i].alpha, 1, GO_DEEPER_ANIM_SPEED);
			}
			else if (deeper && i - CategoryIndexOffsetFromGroupings - focusCategory == 1)
			{
				if (showAboveAndBelowInDeeper)
				{
					categoryRowGroups[i].alpha = MoveTowards(categoryRowGroups[i].alpha, 0.5f, GO_DEEPER_ANIM_SPEED, false);
				}
				else
				{
					categoryRowGroups[i].alpha = 0;
				}
			}
			else if (!deeper && !categories[i].Filter())
			{
				categoryRowGroups[i].alpha = MoveTowards(categoryRowGroups[i].alpha, DISABLE_ALPHA, GO_DEEPER_ANIM_SPEED, false);
			}
			else
			{
				if (showAboveAndBelowInDeeper)
				{
					categoryRowGroups[i].alpha = MoveTowards(categoryRowGroups[i].alpha, goDeeperAlpha, GO_DEEPER_ANIM_SPEED);
				}
				categoryRowGroups[i].alpha = goDeeperAlpha;
			}
		}
	}

	[ClientRpc]
	private void RpcNextCategoryPreset()
	{
		NextCategoryPreset(Online.RPC);
	}

	/// <summary>
	/// Steps the focused category's preset column to its next preset; the column decides how it
	/// wraps.
	/// </summary>
	private void NextCategoryPreset(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (Online.RPC && !fromRPC)
		{
			CallRpcNextCategoryPreset();
		}
		currentCategory.NextItem();
	}

	[ClientRpc]
	private void RpcPreviousCategoryPreset()
	{
		PreviousCategoryPreset(Online.RPC);
	}

	private void PreviousCategoryPreset(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (Online.RPC && !fromRPC)
		{
			CallRpcPreviousCategoryPreset();
		}
		currentCategory.PreviousItem();
	}

	[ClientRpc]
	private void RpcNextItem()
	{
		NextItem(Online.RPC);
	}

	/// <summary>
	/// Steps the focused modifier row's own column, so it only applies in deeper mode.
	/// </summary>
	private void NextItem(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (Online.RPC && !fromRPC)
		{
			CallRpcNextItem();
		}
		FocusRow.column.NextItem();
	}

	[ClientRpc]
	private void RpcPreviousItem()
	{
		PreviousItem(Online.RPC);
	}

	private void PreviousItem(bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (Online.RPC && !fromRPC)
		{
			CallRpcPreviousItem();
		}
		FocusRow.column.PreviousItem();
	}

	[ClientRpc]
	private void RpcSetCategory(int row, bool shortcut)
	{
		SetCategory(row, shortcut, true, Online.RPC);
	}

	/// <summary>
	/// Selects a category in the focused group by wrapping row, skipping filtered-out categories,
	/// restoring the remembered row (offline or host only), and recomputing focus and offsets. With
	/// shortcut set, the next frame snaps instead of easing.
	/// </summary>
	private void SetCategory(int row, bool shortcut, bool goingUp = true, bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (Online.RPC && !fromRPC)
		{
			CallRpcSetCategory(row, shortcut);
		}
		// C# % keeps the sign, so with 5 categories 5 becomes 0 and -1 stays -1; the negative
		// check below turns it into the last index, 4.
		row %= CategoriesForGroup.Length;
		focusCategory = row;
		if (focusCategory < 0)
		{
			focusCategory = CategoriesForGroup.Length - 1;
		}
		currentCategory = FocusCategory.column;
		// A filtered-out category is skipped by stepping again in the same direction: goingUp true
		// continues through NextCategory, false through PreviousCategory.
		if (!currentCategory.categoryObj.Filter())
		{
			if (goingUp)
			{
				NextCategory();
			}
			else
			{
				PreviousCategory(false);
			}
			return;
		}
		if (!Online.isOnline || MyNetworkManager.instance.isHost)
		{
			SetRow(rememberedGroups[currentCategory.categoryNumber]);
		}
		UpdateCurrentGroup();
		CalculateVerticalOffset();
		if (shortcut)
		{
			JumpToTarget();
		}
	}

	/// <summary>
	/// Wraps the group index the same way SetCategory does, updates the header title, icon and
	/// colour, hides the focused group's tab because the header shows it, and retargets every tab.
	/// The category resets to 0 only if the group actually changed, so calling it with the current
	/// group just refreshes the tabs.
	/// </summary>
	private void SetGroup(int group, bool shortcut, bool goingUp = true)
	{
		int previousGroup = focusGroup;
		group %= groups.Length;
		focusGroup = group;
		if (focusGroup < 0)
		{
			focusGroup = groups.Length - 1;
		}
		currentGroupText.text = FocusGroup.title.ToString().ToUpper();
		currentGroupImage.sprite = FocusGroup.icon;
		currentGroupImage.color = ColorForCategory(focusGroup);
		for (int i = 0; i < tabs.Length; i++)
		{
			int relative = i - focusGroup;
			if (relative == 0)
			{
				tabs[i].gameObject.SetActive(false);
			}
			else
			{
				tabs[i].gameObject.SetActive(true);
			}
			tabsTargetPos[i] = TabPosition(i - focusGroup);
		}
		currentGroup = FocusGroup;
		if (previousGroup != focusGroup)
		{
			SetCategory(0, shortcut);
		}
	}

	public void NextCategory()
	{
		if (enableL1R1Buttons)
		{
			l1.Pulse();
		}
		SetCategory(focusCategory + 1, false);
	}

	public void PreviousCategory(bool fromWrapAround)
	{
		if (enableL1R1Buttons)
		{
			r1.Pulse();
		}
		SetCategory(focusCategory - 1, false, false);
	}

	/// <summary>
	/// Switches groups first and then leaves deeper mode, which starts GoBackAnim.
	/// </summary>
	public void NextGroup()
	{
		SetGroup(focusGroup + 1, true);
		if (deeper)
		{
			GoUp();
		}
	}

	public void PreviousGroup(bool fromWrapAround)
	{
		SetGroup(focusGroup - 1, true, false);
		if (deeper)
		{
			GoUp();
		}
	}

	[ClientRpc]
	private void RpcSetRow(int row)
	{
		SetRow(row, Online.RPC);
	}

	/// <summary>
	/// Wraps the row within FocusCategory: -1 becomes the last row and Length becomes 0. Stores it
	/// as this category's remembered row, then refreshes focus and offsets.
	/// </summary>
	private void SetRow(int row, bool fromRPC = false)
	{
		if (fromRPC)
		{
			return;
		}
		if (Online.RPC && !fromRPC)
		{
			CallRpcSetRow(row);
		}
		GameModifierRow[] modifiers = FocusCategory.modifiers;
		focusRow = row;
		if (focusRow < 0)
		{
			focusRow = modifiers.Length - 1;
		}
		if (focusRow >= modifiers.Length)
		{
			focusRow = 0;
		}
		rememberedGroups[currentCategory.categoryNumber] = focusRow;
		UpdateCurrentGroup();
		CalculateVerticalOffset();
	}

	public void NextRow()
	{
		SetRow(focusRow + 1);
	}

	public void PreviousRow(bool fromWrapAround)
	{
		SetRow(focusRow - 1);
	}

	private void JumpToTarget()
	{
		jumpToTarget = true;
	}

	/// <summary>
	/// Lays out the focused group as a carousel. With 5 categories and focusCategory 2, the target
	/// is 256, categories 2 to 4 sit at -256, -384 and -512, and categories 0 and 1 move below the
	/// last one to -640 and -768. After scrolling, category 2 is at the top and the earlier ones
	/// follow after the end.
	/// </summary>
	private void CalculateVerticalOffset()
	{
		targetVerticalOffset = focusCategory * CATEGORY_ITEM_HEIGHT;
		targetVertical2Offset = focusRow * CATEGORY_ITEM_HEIGHT;
		int offset = CategoryIndexOffsetFromGroupings;
		for (int i = 0; i < focusCategory; i++)
		{
			Vector3 v = categoryRowObjs[i + offset].localPosition;
			v.y = GetCategoryYPosition(FocusGroup.categories.Length + i);
			categoryRowObjs[i + offset].localPosition = v;
		}
		for (int i = focusCategory; i < FocusGroup.categories.Length; i++)
		{
			Vector3 v = categoryRowObjs[i + offset].localPosition;
			v.y = GetCategoryYPosition(i);
			categoryRowObjs[i + offset].localPosition = v;
		}
		// Applies the same carousel to the focused category's modifier items. With 4 rows and
		// focusRow 1, child 0 moves to index 4 (y -512), children 1 to 3 stay at -128 to -384, and
		// the offset of 128 puts row 1 at the top.
		RectTransform rowContainer = verticalModifierRows[focusCategory + CategoryIndexOffsetFromGroupings];
		for (int i = 0; i < focusRow; i++)
		{
			Vector3 v = rowContainer.GetChild(i).localPosition;
			v.y = GetRowYPosition(rowContainer.childCount + i);
			rowContainer.GetChild(i).localPosition = v;
		}
		for (int i = focusRow; i < rowContainer.childCount; i++)
		{
			Vector3 v = rowContainer.GetChild(i).localPosition;
			v.y = GetRowYPosition(i);
			rowContainer.GetChild(i).localPosition = v;
		}
	}

	private float GetCategoryYPosition(int forIndex)
	{
		return forIndex * -CATEGORY_ITEM_HEIGHT;
	}

	private float GetRowYPosition(int forIndex)
	{
		return GetCategoryYPosition(forIndex);
	}

	/// <summary>
	/// Marks the screen as opened, builds or updates the status bar and focus, and refreshes the
	/// tabs through SetGroup without changing category. It then sets up the layout for the current
	/// mode. A failing summary.Init is only logged, so the menu still opens.
	/// </summary>
	public void Open(GameModifierRow.Changable changeMode = GameModifierRow.Changable.AtMenuOnly)
	{
		earlyOpen = true;
		SetButtons();
		UpdateCurrentGroup();
		SetGroup(focusGroup, true);
		OpenSettingsMidRound();
		try
		{
			summary.Init(null);
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
		}
	}

	/// <summary>
	/// Outside AtMenuOnly mode the black backing behind the video is shown, the game's black canvas
	/// is hidden and blur is turned off. At the menu it is the other way round.
	/// </summary>
	public void OpenSettingsMidRound()
	{
		if (currentChangableStatus != GameModifierRow.Changable.AtMenuOnly)
		{
			blackBehindVideo.SetActive(true);
			SetCameraToVideoArea();
			GameController.instance.blackCanvas.SetActive(false);
			GameController.instance.Blur = false;
		}
		else
		{
			blackBehindVideo.SetActive(false);
			SetCameraToFullScreen();
			GameController.instance.blackCanvas.SetActive(true);
		}
		UpdateFilter();
	}

	public static void SetCameraToVideoArea()
	{
	}

	public static void SetCameraToFullScreen()
	{
	}

	private void UpdateFilter()
	{
	}

	/// <summary>
	/// Shows or hides each category item according to its column's visible flag, then sets focus.
	/// Outside deeper mode only the focused category's column is focused. In deeper mode its column
	/// and the modifier at focusRow are focused. Every other column is unfocused, and FocusColumn
	/// is set to the last column focused.
	/// </summary>
	public void UpdateCurrentGroup()
	{
		UpdateStatusIcons();
		for (int i = 0; i < categories.Length; i++)
		{
			RectTransform categoryRow = categoryRowObjs[i];
			if (categories[i].column.visible)
			{
				if (!categoryRow.gameObject.activeSelf)
				{
					categoryRow.gameObject.SetActive(true);
				}
			}
			else if (categoryRow.gameObject.activeSelf)
			{
				categoryRow.gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < categories.Length; i++)
		{
			GameModifierCategory category = categories[i];
			if (focusCategory + CategoryIndexOffsetFromGroupings == i)
			{
				if (!deeper)
				{
					category.column.Focus();
					FocusColumn = category.column;
					for (int j = 0; j < category.modifiers.Length; j++)
					{
						GameModifierRow modifier = category.modifiers[j];
						if (modifier != null && modifier.column != null)
						{
							modifier.column.UnFocus();
						}
					}
				}
				else
				{
					category.column.Focus();
					for (int j = 0; j < category.modifiers.Length; j++)
					{
						GameModifierRow modifier = category.modifiers[j];
						if (modifier != null && modifier.column != null)
						{
							if (focusRow == j)
							{
								modifier.column.Focus();
								FocusColumn = modifier.column;
							}
							else
							{
								modifier.column.UnFocus();
							}
						}
					}
				}
			}
			else
			{
				category.column.UnFocus();
				for (int j = 0; j < category.modifiers.Length; j++)
				{
					GameModifierRow modifier = category.modifiers[j];
					if (modifier != null && modifier.column != null)
					{
						modifier.column.UnFocus();
					}
				}
			}
		}
	}

	public void UpdateStatusIcons()
	{
		SetButtons();
	}

	/// <summary>
	/// Hidden in deeper mode or when no category is current. Otherwise it is set up again only when
	/// the category's per-player setting differs from its current mode, and each player slot is
	/// flagged when that player's current preset is null.
	/// </summary>
	public void UpdateCustomVisual()
	{
		GameModifierCategory category = currentCategory != null ? currentCategory.categoryObj : null;
		if (deeper || category == null)
		{
			customVisual.Visible(false);
		}
		else
		{
			customVisual.Visible(true);
			if (customVisual.perPlayer != category.canBeSetPerPlayer)
			{
				customVisual.Init(category.canBeSetPerPlayer, -1);
			}
			for (int i = 0; i < category.column.current.Length; i++)
			{
				CategoryPreset preset = category.column.current[i];
				customVisual.SetPlayer(preset == null, i);
			}
		}
	}

	/// <summary>
	/// Creates a ModifierColumn under horitzontalSubContents with a CanvasGroup that neither takes
	/// input nor blocks raycasts. It links the column and the row in both directions, adds it to
	/// rows, and leaves it inactive until deeper mode shows it.
	/// </summary>
	private ModifierColumn AddModifierRow(GameModifierRow column, int categoryNumber)
	{
		GameObject g = new GameObject();
		RectTransform rect = g.AddComponent<RectTransform>();
		rect.name = column._GoName;
		rect.SetParent(horitzontalSubContents, false);
		ModifierColumn modifierColumn = g.AddComponent<ModifierColumn>();
		modifierColumn.canvasGroup = g.AddComponent<CanvasGroup>();
		modifierColumn.canvasGroup.interactable = false;
		modifierColumn.canvasGroup.blocksRaycasts = false;
		modifierColumn.categoryNumber = categoryNumber;
		modifierColumn.row = column;
		modifierColumn.category = column.transform.parent.name;
		rows.Add(modifierColumn);
		column.column = modifierColumn;
		modifierColumn.Init(false);
		modifierColumn.gameObject.SetActive(false);
		return modifierColumn;
	}

	/// <summary>
	/// Creates the preset column for a category under horiztonalContents, links it to the category
	/// in both directions and adds it to rows. Unlike modifier columns, it stays active.
	/// </summary>
	private CategoryPresetsColumn AddCategoryRow(GameModifierCategory category, int categoryNumber)
	{
		GameObject g = new GameObject();
		RectTransform rect = g.AddComponent<RectTransform>();
		rect.SetParent(horiztonalContents, false);
		rect.name = category._GoName;
		CategoryPresetsColumn categoryColumn = g.AddComponent<CategoryPresetsColumn>();
		categoryColumn.categoryNumber = categoryNumber;
		categoryColumn.canvasGroup = g.AddComponent<CanvasGroup>();
		categoryColumn.canvasGroup.interactable = false;
		categoryColumn.canvasGroup.blocksRaycasts = false;
		categoryColumn.rect = rect;
		rows.Add(categoryColumn);
		categoryColumn.categoryObj = category;
		categoryColumn.categoryObj.column = categoryColumn;
		categoryColumn.Init(false);
		return categoryColumn;
	}

	/// <summary>
	/// The prefab must have child objects named "Text" and "Icon". The icon falls back to noImage
	/// and is tinted with the group's colour, and the item is also recorded in
	/// verticalCategoryRows.
	/// </summary>
	private RectTransform AddCategoryPresetRowItem(GameModifierCategory category, int categoryNumber, int groupNumber)
	{
		RectTransform item = Instantiate(categoryPrefab).GetComponent<RectTransform>();
		item.SetParent(verticalContents, false);
		item.name = category.gameObject.name;
		item.Find("Text").GetComponent<Text>().text = BasicWrap.Wrap(category._GoName.ToUpper(), 15);
		Image icon = item.Find("Icon").GetComponent<Image>();
		icon.sprite = category.icon != null ? category.icon : Instance.noImage;
		Color colour = ColorForCategory(groupNumber);
		icon.color = colour;
		verticalCategoryRows[categoryNumber] = item;
		return item;
	}

	/// <summary>
	/// The first row of a category creates a container under pivot at verticalContentsContainer's
	/// position, with an inner contents object; the array stores the inner object. Every modifier
	/// item of that category then goes into it.
	/// </summary>
	private RectTransform AddModifierRowItem(GameModifierRow row, int itemNumber, int categoryNumber, int groupNumber)
	{
		RectTransform container = verticalModifierRows[categoryNumber];
		if (container == null)
		{
			GameObject g = new GameObject();
			container = g.AddComponent<RectTransform>();
			container.SetParent(pivot, false);
			container.pivot = new Vector2(0, 1);
			container.localPosition = verticalContentsContainer.localPosition;
			container.name = "Container_" + row.name;
			g = new GameObject();
			RectTransform contents = g.AddComponent<RectTransform>();
			contents.SetParent(container, false);
			contents.pivot = new Vector2(0, 1);
			contents.localPosition = Vector2.zero;
			contents.name = "Contents_" + row.name;
			container = contents;
			verticalModifierRows[categoryNumber] = container;
		}
		RectTransform item = Instantiate(categoryPrefab).GetComponent<RectTransform>();
		item.SetParent(container, false);
		item.name = row.name;
		item.Find("Text").GetComponent<Text>().text = BasicWrap.Wrap(row.Name.ToString().ToUpper(), 15);
		Image icon = item.Find("Icon").GetComponent<Image>();
		icon.sprite = row.image != null ? row.image : Instance.noImage;
		icon.color = ColorForCategory(groupNumber);
		return item;
	}

	private RectTransform AddCategoryRowSubItem(GameModifierCategory category)
	{
		GameObject g = new GameObject();
		RectTransform container = g.AddComponent<RectTransform>();
		container.SetParent(pivot, false);
		container.pivot = new Vector2(0, 1);
		container.localPosition = verticalContentsContainer.localPosition;
		g = new GameObject();
		RectTransform contents = g.AddComponent<RectTransform>();
		contents.SetParent(container, false);
		contents.pivot = new Vector2(0, 1);
		contents.localPosition = Vector2.zero;
		container = contents;
		verticalModifierRows[category.column.categoryNumber] = container;
		RectTransform item = Instantiate(categoryPrefab).GetComponent<RectTransform>();
		item.SetParent(container, false);
		item.name = category._GoName;
		item.Find("Text").GetComponent<Text>().text = "Presets".ToUpper();
		item.Find("Icon").GetComponent<Image>().sprite = category.icon != null ? category.icon : Instance.noImage;
		return item;
	}

	/// <summary>
	/// At build time focusGroup is 0, so the group number doubles as the tab's offset from the
	/// current tab. The tab is placed at its target at once instead of easing in. The prefab must
	/// contain "Image/Icon".
	/// </summary>
	private RectTransform AddGroupTabItem(GameModifierGroup group, int groupNumber)
	{
		RectTransform tab = Instantiate(groupTabPrefab).GetComponent<RectTransform>();
		tab.SetParent(tabsPivot.transform, false);
		tab.name = group.gameObject.name;
		Image icon = tab.Find("Image/Icon").GetComponent<Image>();
		icon.sprite = group.icon != null ? group.icon : Instance.noImage;
		Color colour = ColorForCategory(groupNumber);
		icon.color = colour;
		tabs[groupNumber] = tab;
		tabsTargetPos[groupNumber] = TabPosition(groupNumber);
		tabs[groupNumber].transform.position = tabsTargetPos[groupNumber];
		return tab;
	}

	private void DoWaitAFrameAndThen(Act act)
	{
		StartCoroutine(WaitAFrameAndThen(act));
	}

	private IEnumerator WaitAFrameAndThen(Act act)
	{
		act();
		yield break;
	}

	delegate void Act();

	/// <summary>
	/// True while the per-player stick is deflected at all or a keyboard per-player key is held.
	/// The other input helpers return false meanwhile, so per-player input never also navigates.
	/// </summary>
	public static bool PerPlayerHeld()
	{
		if (!GameController.instance.weAreInControl)
		{
			return false;
		}
		if (Platform.MasterDevice == null)
		{
			return false;
		}
		return Platform.MenuActionSet.PerPlayerVector.magnitude > 0 || ActionSet.GetKeyboardPerPlayer() >= 0;
	}

    /// <summary>
    /// A keyboard per-player key wins. Otherwise the stick angle is mapped to sectors counted
    /// counter-clockwise from up. With 4 devices each sector is 90 degrees: up gives 180 - 180 + 45
    /// = 45, which is sector 0; left gives 135, sector 1; down gives 225, sector 2; right gives
    /// 315, sector 3.
    /// </summary>
    public static int FocussedPerPlayer()
    {
		if (!GameController.instance.weAreInControl)
		{
			return -1;
		}
		int k = ActionSet.GetKeyboardPerPlayer();
		if (k >= 0)
		{
			return k;
		}
		if (PerPlayerHeld())
		{
			var v = Platform.MenuActionSet.PerPlayerVector;
			Vector2 player = v.normalized;
			float startAngle = Vector2.SignedAngle(Vector2.down, player);
			// There are always at least 4 sectors, so with one or two devices the stick is still
			// split into quarters.
			float eachSectionAmount = 360f / Mathf.Max(4, Platform.instance.deviceCount);
			startAngle = startAngle - 180;
			startAngle += eachSectionAmount / 2; // up = 0
			if (startAngle < 0)
			{
				startAngle = 360 + startAngle;
			}
			int count = 0;
			for (float i = eachSectionAmount; i < 370; i += eachSectionAmount)
			{
				if (startAngle < i)
				{
					return count;
				}
				count++;
			}
			return -1;
		}
        return -1;
    }
    [Obsolete("Use Focussed Per Player instead")]
    public static int PerPlayerPlayer()
    {
        return FocussedPerPlayer();
    }

	/// <summary>
	/// The input helpers share one rule: false when this machine is not in control or per-player
	/// input is held. Otherwise they report the matching menu action, with the directions and Back
	/// using the repeating press.
	/// </summary>
	public static bool Select()
	{
		if (!GameController.instance.weAreInControl)
		{
			return false;
		}
		return !PerPlayerHeld() && Platform.MenuActionSet.Select.WasPressed;
	}

	public static bool Save()
	{
		if (!GameController.instance.weAreInControl)
		{
			return false;
		}
		return !PerPlayerHeld() && Platform.MenuActionSet.SavePreset.WasPressed;
	}

	public static bool SettingsShortCut()
	{

		if (!GameController.instance.weAreInControl)
		{
			return false;
		}
		return !PerPlayerHeld() && Platform.MenuActionSet.Customise.WasPressed;
	}

	public static bool Back()
	{
		if (!GameController.instance.weAreInControl)
		{
			return false;
		}
		return !PerPlayerHeld() && Platform.MenuActionSet.Back.WasPressedRepeatable;
	}

	public bool Right()
	{
        if (!GameController.instance.weAreInControl)
        {
            return false;
        }
		return !PerPlayerHeld() && Platform.MenuActionSet.Right.WasPressedRepeatable;
	}
	public bool Left()
	{
        if (!GameController.instance.weAreInControl)
        {
            return false;
        }
		return !PerPlayerHeld() && Platform.MenuActionSet.Left.WasPressedRepeatable;
	}


	public bool Down()
	{
        if (!GameController.instance.weAreInControl)
        {
            return false;
        }
		return !PerPlayerHeld() && Platform.MenuActionSet.Down.WasPressedRepeatable;
	}

	public bool Up()
	{
        if (!GameController.instance.weAreInControl)
        {
            return false;
        }
		return !PerPlayerHeld() && Platform.MenuActionSet.Up.WasPressedRepeatable;
	}


    /// <summary>
    /// Opening the slider the first time goes through the same chained warning dialogs as GoDeeper,
    /// under its own preference key; the last OK calls this method again. After that the method
    /// flips sliderOpen and passes the new state to the focused column, but only if it is a
    /// ModifierColumn.
    /// </summary>
    public void ToggleSlider()
    {
        if (!sliderOpen && Globals.showWarnings && !warnedAboutSlidersPreviously && UserPrefs.GetInt(SLIDER_WARNINGS_KEY, 0) == 0)
        {
            ScreenManager.PGScreen[] warnings = new ScreenManager.PGScreen[warningSliderMessages.Length];
            for (int i = 0; i < warnings.Length; ++i)
            {
                int tempI = i;
                warnings[i] = ScreenManager.PGScreen.Create(warningDialogTitle, warningSliderMessages[i], ScreenManager.ScreenType.Dialog, false);
                warnings[i].AddAction(Platform.MenuActionSet.Select, warningDialogOkButton, screen =>
                {
                    if (tempI < warnings.Length - 1)
                    {
                        UnitySingleton<ScreenManager>.instance.Add(warnings[tempI + 1], true);
                    }
                    else
                    {
                        warnedAboutSlidersPreviously = true;
                        UserPrefs.SetInt(SLIDER_WARNINGS_KEY, 1);
                        UserPrefs.Save();
                        UnitySingleton<ScreenManager>.instance.Clear();
                        ToggleSlider();
                    }
                }, ScreenManager.DialogSoundType.Select);
                warnings[i].AddStandardBackAction(warningDialogGoBackButton);
            }
            UnitySingleton<ScreenManager>.instance.Add(warnings[0], true);
            return;
        }
        sliderOpen = !sliderOpen;
        if (FocusColumn is ModifierColumn)
        {
            (FocusColumn as ModifierColumn).SliderOpen(sliderOpen);
        }
    }
    private const string WARNINGS_KEY = "WARNING_DEEPER";
    private const string SLIDER_WARNINGS_KEY = "WARNING_SLIDER";
    private bool warnedAboutSlidersPreviously;

    /// <summary>
    /// Wraps the index at the smaller of 8 and the colour count: with 8 or more colours, 10 gives
    /// 2; with 5 colours, 10 gives 0.
    /// </summary>
    public static Color ColorForCategory(int categoryNumber)
	{
		return Globals.instance.originalPlayerColours[categoryNumber % Mathf.Min(8,Globals.instance.originalPlayerColours.Length)];
	}

    /// <summary>
    /// Closes an open slider first so the modifier column sees it close, plays the menu sound, and
    /// hides this object and the summary.
    /// </summary>
    void StartGame()
    {
        if (sliderOpen && FocusColumn is ModifierColumn)
        {
            (FocusColumn as ModifierColumn).SliderOpen(false);
            sliderOpen = false;
        }
		UnitySingleton<MenuSoundHooks>.instance.MenuIn();

		gameObject.SetActive(false);
	    theSummaryCanvas.gameObject.SetActive(false);
        // From the menu it moves to the game-modes state, leaves the custom game screen and opens
        // vehicle select.
        if (currentChangableStatus == GameModifierRow.Changable.AtMenuOnly)
        {
			MainMenuCanvas.instance.state = MainMenuCanvas.State.GameModesNew;

			// Records that options was pressed this frame, so ManyScreensCanvas can ignore the
			// same press.
			ManyScreensCanvas.optionsPressedThisFrame=true;
			ManyScreensCanvas.lastFrameOptionsWasPressed = Time.frameCount;

			MainMenuCanvas.instance.state = MainMenuCanvas.State.GameModesNew;
            UnitySingleton<ManyScreensBreadCrumbs>.instance.ExitCustomGameScreen(false);
			this.canvas.enabled = false;

            ManyScreensCanvas.OpenScreen(vehicleSelectScreen, false, false);
        }
		else
        {
            // Only the NextRound coroutine depends on BetweenRounds. GameController.StartGame runs
            // for every mode other than AtMenuOnly.
            if (currentChangableStatus == GameModifierRow.Changable.BetweenRounds)
		        StartCoroutine(GameController.instance.NextRound());
            GameController.instance.StartGame();
        }
    }


    /// <summary>
    /// Each CallRpc method runs only while the server is active and logs an error otherwise. The
    /// message is two header shorts, the packed RPC id, this object's netId, then any arguments,
    /// sent on channel 0. The matching InvokeRpc handler must read the arguments in the same order.
    /// </summary>
    public void CallRpcGoDeeper()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcGoDeeper called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((UInt32)kRpcRpcGoDeeper);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        this.SendRPCInternal(networkWriter, 0, "RpcGoDeeper");
    }

    public void CallRpcGoUp()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcGoUp called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((UInt32)kRpcRpcGoUp);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        this.SendRPCInternal(networkWriter, 0, "RpcGoUp");
    }

    public void CallRpcNextCategoryPreset()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcNextCategoryPreset called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((UInt32)kRpcRpcNextCategoryPreset);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        this.SendRPCInternal(networkWriter, 0, "RpcNextCategoryPreset");
    }

    public void CallRpcPreviousCategoryPreset()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPreviousCategoryPreset called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((UInt32)kRpcRpcPreviousCategoryPreset);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        this.SendRPCInternal(networkWriter, 0, "RpcPreviousCategoryPreset");
    }

    public void CallRpcNextItem()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcNextItem called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((UInt32)kRpcRpcNextItem);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        this.SendRPCInternal(networkWriter, 0, "RpcNextItem");
    }

    public void CallRpcPreviousItem()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPreviousItem called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((UInt32)kRpcRpcPreviousItem);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        this.SendRPCInternal(networkWriter, 0, "RpcPreviousItem");
    }

    /// <summary>
    /// A negative row still arrives intact: (UInt32)(-1) is written as 4294967295, and the
    /// unchecked (int) cast in the handler turns it back into -1.
    /// </summary>
    public void CallRpcSetCategory(int row, bool shortcut)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetCategory called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((UInt32)kRpcRpcSetCategory);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((UInt32)row);
        networkWriter.Write(shortcut);
        this.SendRPCInternal(networkWriter, 0, "RpcSetCategory");
    }

    public void CallRpcSetRow(int row)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetRow called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((UInt32)kRpcRpcSetRow);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((UInt32)row);
        this.SendRPCInternal(networkWriter, 0, "RpcSetRow");
    }

    /// <summary>
    /// The InvokeRpc handlers run only on an active client. They cast the target back to XMBRow and
    /// call the matching Rpc method, which passes Online.RPC as fromRPC.
    /// </summary>
    protected static void InvokeRpcRpcGoDeeper(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcGoDeeper called on server.");
            return;
        }
        ((XMBRow)obj).RpcGoDeeper();
    }

    protected static void InvokeRpcRpcGoUp(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcGoUp called on server.");
            return;
        }
        ((XMBRow)obj).RpcGoUp();
    }

    protected static void InvokeRpcRpcNextCategoryPreset(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcNextCategoryPreset called on server.");
            return;
        }
        ((XMBRow)obj).RpcNextCategoryPreset();
    }

    protected static void InvokeRpcRpcPreviousCategoryPreset(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPreviousCategoryPreset called on server.");
            return;
        }
        ((XMBRow)obj).RpcPreviousCategoryPreset();
    }

    protected static void InvokeRpcRpcNextItem(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcNextItem called on server.");
            return;
        }
        ((XMBRow)obj).RpcNextItem();
    }

    protected static void InvokeRpcRpcPreviousItem(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPreviousItem called on server.");
            return;
        }
        ((XMBRow)obj).RpcPreviousItem();
    }

    /// <summary>
    /// Reads the arguments in the order CallRpcSetCategory wrote them: row first, then shortcut.
    /// </summary>
    protected static void InvokeRpcRpcSetCategory(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetCategory called on server.");
            return;
        }
        ((XMBRow)obj).RpcSetCategory((int)reader.ReadPackedUInt32(), reader.ReadBoolean());
    }

    protected static void InvokeRpcRpcSetRow(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetRow called on server.");
            return;
        }
        ((XMBRow)obj).RpcSetRow((int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Registers each InvokeRpc handler under its id. C# runs static field initialisers before the
    /// body of the static constructor, so the kRpc ids below already hold their values here.
    /// </summary>
    static XMBRow()
    {
        NetworkBehaviour.RegisterRpcDelegate(typeof(XMBRow), kRpcRpcGoDeeper, new NetworkBehaviour.CmdDelegate(XMBRow.InvokeRpcRpcGoDeeper));
        NetworkBehaviour.RegisterRpcDelegate(typeof(XMBRow), kRpcRpcGoUp, new NetworkBehaviour.CmdDelegate(XMBRow.InvokeRpcRpcGoUp));
        NetworkBehaviour.RegisterRpcDelegate(typeof(XMBRow), kRpcRpcNextCategoryPreset, new NetworkBehaviour.CmdDelegate(XMBRow.InvokeRpcRpcNextCategoryPreset));
        NetworkBehaviour.RegisterRpcDelegate(typeof(XMBRow), kRpcRpcPreviousCategoryPreset, new NetworkBehaviour.CmdDelegate(XMBRow.InvokeRpcRpcPreviousCategoryPreset));
        NetworkBehaviour.RegisterRpcDelegate(typeof(XMBRow), kRpcRpcNextItem, new NetworkBehaviour.CmdDelegate(XMBRow.InvokeRpcRpcNextItem));
        NetworkBehaviour.RegisterRpcDelegate(typeof(XMBRow), kRpcRpcPreviousItem, new NetworkBehaviour.CmdDelegate(XMBRow.InvokeRpcRpcPreviousItem));
        NetworkBehaviour.RegisterRpcDelegate(typeof(XMBRow), kRpcRpcSetCategory, new NetworkBehaviour.CmdDelegate(XMBRow.InvokeRpcRpcSetCategory));
        NetworkBehaviour.RegisterRpcDelegate(typeof(XMBRow), kRpcRpcSetRow, new NetworkBehaviour.CmdDelegate(XMBRow.InvokeRpcRpcSetRow));
        NetworkCRC.RegisterBehaviour("XMBRow", 0);
    }
    private void UNetVersion()
    {
    }
    /// <summary>
    /// Nothing is synchronised through serialisation; this object shares its state only through the
    /// RPCs above.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }

    /// <summary>
    /// Message ids. Each CallRpc writer and its registration above must use the same field.
    /// </summary>
    static int kRpcRpcGoDeeper = 716081540;
    static int kRpcRpcGoUp = 2026063622;
    static int kRpcRpcNextCategoryPreset = -242342029;
    static int kRpcRpcPreviousCategoryPreset = 1495611127;
    static int kRpcRpcNextItem = 1247488137;
    static int kRpcRpcPreviousItem = -1785524979;
    static int kRpcRpcSetCategory = -1861038915;
    static int kRpcRpcSetRow = 1762168507;
}
