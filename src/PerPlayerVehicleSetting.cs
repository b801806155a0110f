/*
 * Drives one player's vehicle-setup panel in the menu, where the player steps through a colour row
 * and the player-choosable modifier rows, and each choice is applied to their car, saved to their
 * user data and drawn on a canvas with a live preview-camera image. Start waits one frame, builds
 * the row list and calls Refresh, which loads saved choices. After that, Update feeds controller
 * input to HandleControls. That input goes through the currentRowIndex and currentModifierIndex
 * setters, which save the choice, apply it in UpdateCarModel and lead to
 * UpdateVisualRepresentation. Row index -1 stands for the colour row. Panels sharing a
 * playerNumber copy each other's row and colour indices, and a static list lets RefreshAllDisplays
 * reach every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PerPlayerVehicleSetting : IListenToMainGameEvents, IListenToLanguageChange
{
    /// <summary>
    /// Indexes GameController.instance.playerObjs, the platform's virtual devices and each row's
    /// per-player selections; player 0 also takes XMBRow navigation.
    /// </summary>
    public int playerNumber;

    public Image icon;
	public Image focusImage;
    public Image background;
	public RectTransform cameraRect;
	public RawImage cameraRectImage;
    public Text name, value;
    public Image upArrow, downArrow, leftArrow, rightArrow;
    public Image lockIcon;

    [HideInInspector]
    public Canvas canvas;
    /// <summary>
    /// Added to this object in Start and switched by Visible; the separate canvas field is the
    /// enclosing canvas that Update checks before doing any work.
    /// </summary>
    private Canvas ourCanvas;
    public bool addGraphicsRaycaster = false;

    public GameObject previewCameraPrefab;
    public bool createPreviewCamera = true;
    private PreviewCamera mPreviewCamera;
    /// <summary>
    /// Created on first access and then reused. Each player's camera is spawned 100 units apart
    /// high on the y axis, so player 2 gets (0, 10200, 0) turned 180° about y. It stays null when
    /// createPreviewCamera is false, which is why callers test for null.
    /// </summary>
    public PreviewCamera previewCamera
    {
        get {
            if(mPreviewCamera != null)
            {
                return mPreviewCamera;
            }

            if(createPreviewCamera)
            {
                GameObject go = Instantiate(previewCameraPrefab, new Vector3(0,10000 + (playerNumber * 100),0), Quaternion.Euler(0,180f,0));
                go.name = "PreviewCamera" + playerNumber;
                mPreviewCamera = go.GetComponent<PreviewCamera>();
            }

            return mPreviewCamera;
        }
    }
	[HideInInspector]
	public RenderTexture renderTexture;

    [HideInInspector]
    public bool enablePreview = false;


    /// <summary>
    /// Built in Start with 0 instead of playerNumber, unlike the two rows below; its
    /// selected.allowed value decides whether colour conflicts are checked at all.
    /// </summary>
    TypedGameModifierRow<WorldModifierAllowDuplicateColours> duplicateColoursRow;
	
	TypedGameModifierRow<PlayerModifierFavouritePowerup> favWeaponRow;
	TypedGameModifierRow<PlayerModifierCarBody> carModel;
	
	/// <summary>
	/// Null while the colour row (index -1) is selected, so callers test inColourRow first.
	/// </summary>
	GameModifierRow currentRow {
		get {
			if(currentRowIndex == -1)
				return null;
			
			return rows[currentRowIndex];
		}
	}
	
	static List<PerPlayerVehicleSetting> allDisplays = new List<PerPlayerVehicleSetting>();
	
	protected int _currentRowIndex;
	/// <summary>
	/// The getter builds the row list when it is empty. The setter wraps out-of-range values: with
	/// colour switching on the range is -1..Count-1, so with 3 rows a value of 3 becomes -1 and -2
	/// becomes 2; otherwise it is 0..Count-1. Every set then copies the indices to the other panels
	/// for this player.
	/// </summary>
	int currentRowIndex
    {
		get
        {
            if(rows.Count == 0)
            {
                GetRowsToExamine();
            }

            return _currentRowIndex;
		}
		set
        {
			_currentRowIndex = value;
			
			if(ENABLE_COLOUR_SWITCH)
            {
				if(_currentRowIndex >= rows.Count)
					_currentRowIndex = -1;
				if(_currentRowIndex < -1)
					_currentRowIndex = rows.Count - 1;
			}
            else
            {
				if(_currentRowIndex >= rows.Count)
					_currentRowIndex = 0;
				if(_currentRowIndex < 0)
					_currentRowIndex = rows.Count - 1;
			}

            SetOtherPerPlayerVehicleSettingsToMatchOurSettings();
		}
	}
	
	private GameModifier currentModifier
	{
		get
		{
			if(inColourRow) return null;
			
			return currentRow.GetSelectedModifier<GameModifier>(playerNumber);
		}
	}
    /// <summary>
    /// In the colour row this is the colour index; in any other row it is this player's selection
    /// in currentRow.
    /// </summary>
    private int currentModifierIndex
    {
		get
        {
			if(inColourRow) return _currentColourIndex;
			
			return currentRow.GetSelectedModifierIndex(playerNumber);
		}
		set
		{
			if(inColourRow)
			{
				int newColour = value;

				int orig = newColour;

				if(newColour >= colours.Length)
					newColour = 0;

				if(newColour < 0)
					newColour = colours.Length - 1;

				int lastIndex = _currentColourIndex;
				_currentColourIndex = newColour;
				// Direction comes from the unwrapped value, so stepping from 7 to 8 with 8 colours
				// still counts as going right even though the index wraps to 0. If a human player
				// holds the colour, the setter calls itself one step further in the same
				// direction, and each level saves and applies its result.
				bool goingRight = orig - lastIndex  > 0;
				
				if(CurrentColourTakenByAnotherPlayer())
				{
					if(goingRight)
					{
						currentModifierIndex = currentModifierIndex + 1;
					}
					else
					{
						currentModifierIndex = currentModifierIndex - 1;
					}
				}
				
				SaveCurrentModifier();
				UpdateCarModel();
			}
			else
			{
                // Locked rows ignore the change completely, with no save and no car update.
                if (!currentRow.IsSetToPlayerChosen(playerNumber))
                {
                    return;
                }

				int newSelection = value;
				
				if(newSelection >= currentRow.modifiers.Length)
					newSelection = 0;
				
				if(newSelection < 0)
					newSelection = currentRow.modifiers.Length - 1;
				
				currentRow.SetSelectionToModifierByIndex(playerNumber, newSelection, GameModifierRow.Changable.InRound);
				currentRow.wasPlayerChosenAtStart[playerNumber] = true;
				
				SaveCurrentModifier();
				UpdateCarModel();
			}
		}
	}

    /// <summary>
    /// Stores the current index under the current row index in perplayerSettings, so the colour row
    /// is saved under key -1. It returns false when there is no car or user, when saving is
    /// disabled, or when a requested Save fails; otherwise it only marks the prefs dirty.
    /// </summary>
    public bool SaveCurrentModifier(bool saveAfterModification = false)
    {
        if (car == null)
            return false;

        User user = car.User;

        if (user == null)
            return false;

        if (!user.saveDataEnabled)
            return false;

        Debug.Log("Setting Modifier " + currentRowIndex + " to be " + currentModifierIndex);

        user.saveData.perplayerSettings[currentRowIndex] = currentModifierIndex;
        user.saveData.IsPrefsDirty = true;

        if (saveAfterModification)
        {
            if (!user.Save())
                return false;
        }

        return true;
    }

    /// <summary>
    /// Reapplies saved entries. Keys of -1 or below are the colour and other keys are positions in
    /// rows, so the keys only mean the same rows while GetRowsToExamine returns the same order.
    /// Keys beyond the list are skipped and values are wrapped the same way as the setter does.
    /// </summary>
    public void LoadAllModifiers()
    {
        if (car == null)
            return;

        User user = car.User;

        if (user == null)
            return;

        if (!user.saveDataEnabled)
            return;


        if (rows.Count == 0)
        {
            GetRowsToExamine();
        }

        // Iterate and set perplayer settings
        foreach (KeyValuePair<int, int> kvp in user.saveData.perplayerSettings)
        {
            int rowIndex = kvp.Key;

            // If rowIndex is -1, then it is the player colours
            if (rowIndex <= -1)
            {
                int newCol = kvp.Value;

                int orig = newCol;

                // The loop assigns a colour, then steps once in the chosen direction, and repeats
                // while the assigned colour belongs to a human. For example, with saved value 2
                // and current index 0 it goes right: it tries 2, and if 2 is taken it tries 3,
                // wrapping at the ends.
                bool goingRight = orig - _currentColourIndex > 0;

                do
                {
                    if (newCol >= colours.Length)
                        newCol = 0;

                    if (newCol < 0)
                        newCol = colours.Length - 1;

                    _currentColourIndex = newCol;

                    if (goingRight)
                    {
                        newCol = newCol + 1;
                    }
                    else
                    {
                        newCol = newCol - 1;
                    }

                }
                while (CurrentColourTakenByAnotherPlayer());
            }
            else
            {
                GameModifierRow row = rowIndex < rows.Count ? rows[rowIndex] : null;

                if (row == null)
                    continue;

                // Only rows that this player may currently choose take the saved value; the others
                // keep their table setting.
                if (row.IsSetToPlayerChosen(playerNumber))
                {
                    int savedPerPlayerSetting = kvp.Value;

                    if (savedPerPlayerSetting >= row.modifiers.Length)
                        savedPerPlayerSetting = 0;

                    if (savedPerPlayerSetting < 0)
                        savedPerPlayerSetting = row.modifiers.Length - 1;

                    row.SetSelectionToModifierByIndex(playerNumber, savedPerPlayerSetting, GameModifierRow.Changable.InRound);
                    row.wasPlayerChosenAtStart[playerNumber] = true;
                }

            }
        }

        UpdateCarModel();
    }



    /// <summary>
    /// Returns false at once when duplicate colours are allowed. Otherwise the first other car
    /// whose colour equals the candidate decides the result. A human car gives true. An AI car is
    /// given this car's Color, read before UpdateCarModel applies the new choice, and the method
    /// returns false.
    /// </summary>
    public bool CurrentColourTakenByAnotherPlayer()
    {
        if (duplicateColoursRow.selected.allowed)
        {
            return false;
        }

        Color mine = colour;

        
        for (int i = 0; i < GameController.instance.playerObjs.Length; i++)
        {
            PlayerObj playerObj = GameController.instance.playerObjs[i];

            if (playerObj == car)
                continue;

            if (playerObj.Color.Equals(mine))
            {
                Debug.Log("colour conflict with player index " + playerObj.playerNumber + " currentColour:" + mine);

                if (playerObj.playerIsHuman)
                {
                    Debug.Log("other car was human");
                    return true;
                }
                else
                {
                    Globals.instance.SetPlayerColour(playerObj, car.Color, true);
                    return false;
                }
            }
        }

        return false;
    }


    bool inColourRow {
		get { return currentRowIndex == -1; }
	}


    int _currentColourIndex;
	
    Color[] _possibleColours;
	Color[] colours {
		get {
            return _possibleColours;
		}
	}
	Color colour {
		get {
			return colours[_currentColourIndex];
		}
	}

	/// <summary>
	/// Sets the colour index to match the car's actual colour; if no entry matches, the index is
	/// left unchanged.
	/// </summary>
	void ResetColourIndex()
	{
		if(car == null)
			return;

		for(int i = 0; i < colours.Length; i++)
		{
			if(colours[i].Equals(car.Color))
			{
				_currentColourIndex = i;
				break;
			}
		}

        SetOtherPerPlayerVehicleSettingsToMatchOurSettings();
	}
	
	/// <summary>
	/// Null when there is no GameController, no player array, or playerNumber is past its end. Most
	/// methods return early on null for this reason.
	/// </summary>
	PlayerObj car{
		get {
            if (!GameController.instance)
            {
                return null;
            }

			if(GameController.instance.playerObjs == null)
				return null;

			if(playerNumber >= GameController.instance.playerObjs.Length)
				return null;
            
			return GameController.instance.playerObjs[playerNumber];
		}
	}

	/// <summary>
	/// Filled on the first UpdateCarModel with a car, including inactive children, and not rebuilt
	/// afterwards.
	/// </summary>
	VehicleBodyController[] carBodies;


    public List<GameModifierRow> rows = new List<GameModifierRow>();

	IPickup currentFavPickup;
	/// <summary>
	/// Comparing these two lets UpdateCarModel equip the favourite powerup again after a body
	/// change, even when the powerup itself is unchanged.
	/// </summary>
	PlayerModifierCarBody currentPlayerModel;
	PlayerModifierCarBody prevPlayerModel;

	/// <summary>
	/// While true, the colour row (-1) can be reached and UpdateCarModel pushes the chosen colour
	/// to Globals.
	/// </summary>
	bool ENABLE_COLOUR_SWITCH = true;

	/// <summary>
	/// Order matters: colour first, then the car's round-start reset, then currentRow.OnRoundStart
	/// to apply the selection, then the body controllers, a full-health reset and the favourite
	/// powerup.
	/// </summary>
	void UpdateCarModel()
	{
		if(ENABLE_COLOUR_SWITCH)
        {
			Globals.instance.SetPlayerColour(playerNumber, colour, true);
		}
		
		if(car != null)
		{
            car.OnRoundStart();

            prevPlayerModel = currentPlayerModel;
			currentPlayerModel = carModel.selected;
			
			if(!inColourRow)
				currentRow.OnRoundStart(car, true);

            if (carBodies == null)
            { 
                carBodies = car.GetComponentsInChildren<VehicleBodyController>(true);
            }

            for (int i = 0; i < carBodies.Length; i++)
            {
                carBodies[i].ApplyModifierBody();
            }
            
            car.vehicleController.SetHealth(1f, false);
            
			// Apply favourite powerup
			if(favWeaponRow.selected.powerup == null)
			{
				if(car.vehicleController.hasPickup)
				{
					car.vehicleController.pickup.Dequip();
				}
			}
            else if (currentFavPickup != favWeaponRow.selected.powerup || currentPlayerModel != prevPlayerModel)
            {
				currentFavPickup = favWeaponRow.selected.powerup;

				if(car.vehicleController.hasPickup)
				{
					if(car.vehicleController.pickup is PickupBomb)
					{
						PickupBomb bomb = car.vehicleController.pickup as PickupBomb;
						if(bomb.bomb)
						{
							Destroy(bomb.bomb.gameObject);
						}
					}
					car.vehicleController.pickup.Dequip();
				}
				IPickup equippedPickup = (IPickup)Instantiate(favWeaponRow.selected.powerup);
                equippedPickup.Equip(car.vehicleController);
			}
		}
	}
	
	
	bool _visibleSetBefore = false;
	bool _visible;
	/// <summary>
	/// Turning it on enables both the PreviewCamera component and its camera. Turning it off
	/// disables only the component, whose OnDisable deactivates the camera object.
	/// </summary>
	bool Visible 
	{
		get { return _visible; }
		set 
		{ 
			_visible = value;
			_visibleSetBefore = true;

			if(_visible)
            {
				ourCanvas.enabled = true;

                if (previewCamera != null)
                {
                    previewCamera.enabled = true;
                    previewCamera.camera.enabled = true;
                }
			}
			else
            {
				ourCanvas.enabled = false;

                if (previewCamera != null)
                {
                    previewCamera.enabled = false;
                }
            }
		}
	}

    /// <summary>
    /// Changing this refreshes the panel; true hides the panel and false restores its normal
    /// visibility.
    /// </summary>
    bool _overrideDontShow = false;
    [HideInInspector]
    public bool overrideDontShow
    {
        get
        {
            return _overrideDontShow;
        }

        set {
            bool shouldUpdate = value != _overrideDontShow;

            _overrideDontShow = value;

            if (shouldUpdate)
            {
                UpdateVisualRepresentation();
            }

            if(value)
            {
                Visible = false;
            }
            else
            {
                UpdateVisualRepresentation();
            }
        }
    }
	
	/// <summary>
	/// The colour row is never locked. Any other row is locked when this player's selection is
	/// random or the row is not player-chosen; a locked row blocks left and right in HandleControls
	/// and shows the lock icon.
	/// </summary>
	bool currentRowLocked
	{
		get
		{
			if(inColourRow)
				return false;
				
			if(currentRow.selectedRandom[playerNumber] != GameModifierRow.RandomMode.NotRandom)
				return true;
			
			return !currentRow.IsSetToPlayerChosen(playerNumber);
		}
	}
	/// <summary>
	/// Reaches every instance that has run Awake.
	/// </summary>
	public static void RefreshAllDisplays()
	{
		for(int i = 0; i < allDisplays.Count; i++)
		{
			allDisplays[i].Refresh();
		}
	}
	
	/// <summary>
	/// Lets Update redraw the panel on the frame when this player switches between human and AI.
	/// </summary>
	bool previouslyHuman = false;

    /// <summary>
    /// Holds the other panels in the scene with the same playerNumber; they are found once in
    /// Start.
    /// </summary>
    List<PerPlayerVehicleSetting> otherMatchingPerPlayerVehicleSettings;

    void Awake()
	{
		allDisplays.Add(this);

        // create a non-shared array of possible colours
        _possibleColours = new Color[Globals.instance.playerColours.Length];
        for (int i = 0; i < _possibleColours.Length; i++)
        {
            _possibleColours[i] = Globals.instance.playerColours[i];
        }
    }

	/// <summary>
	/// Subscribes to device events, adds the canvas and finds the matching panels before anything
	/// else, and the starting colour index equals playerNumber. The rows are read from
	/// GameModifierTable only after the end of the first frame, and then Refresh runs. Panels for
	/// players above 0 start focused.
	/// </summary>
	IEnumerator Start()
	{
        Platform.instance.OnDeviceBound += ControllersChanged;
        Platform.instance.OnDeviceConnected += ControllersChanged;
        Platform.instance.OnDeviceDisconnected += ControllersChanged;
        Platform.instance.OnDeviceUpdated += ControllersChanged;


        ourCanvas = gameObject.AddComponent<Canvas>();

        if (addGraphicsRaycaster)
        {
            gameObject.AddComponent<GraphicRaycaster>();
        }

        PerPlayerVehicleSetting[] allPerPlayerVehicleSettingsInScene = FindObjectsOfType<PerPlayerVehicleSetting>();

        otherMatchingPerPlayerVehicleSettings = new List<PerPlayerVehicleSetting>(2);

        for (int i = 0; i < allPerPlayerVehicleSettingsInScene.Length; i++)
        {
            PerPlayerVehicleSetting go = allPerPlayerVehicleSettingsInScene[i];

            if (go.playerNumber != playerNumber)
                continue;

            if (go == this)
                continue;

            otherMatchingPerPlayerVehicleSettings.Add(go);
        }
        duplicateColoursRow = new TypedGameModifierRow<WorldModifierAllowDuplicateColours>(0);
        favWeaponRow = new TypedGameModifierRow<PlayerModifierFavouritePowerup>(playerNumber);
        carModel = new TypedGameModifierRow<PlayerModifierCarBody>(playerNumber);

        _currentColourIndex = playerNumber;
        
        // Searches from the parent upwards; if nothing is found, it falls back to the Canvas added
        // to this object above.
        canvas = transform.parent.gameObject.GetComponentInParent<Canvas>();
		
        
		if(canvas == null)
			canvas = GetComponent<Canvas>();
		
		yield return new WaitForEndOfFrame();
		
		GetRowsToExamine();
		
		Refresh();

        if(playerNumber > 0)
        {
            Focus(true);
        }
    }

    /// <summary>
    /// Collects the table rows that are player-choosable and not level rows, in table order. If
    /// none qualify, a new car-body row for this player is used, which needs car to be non-null.
    /// </summary>
    public void GetRowsToExamine()
    {
        rows.Clear();

        GameModifierRow[] rows1 = GameModifierTable.instance.rows;
        for (int i = 0; i < rows1.Length; i++)
        {
            if (rows1[i].canBePlayerChosen && !rows1[i].isLevelRow)
            {
                rows.Add(rows1[i]);
            }
        }

        if (rows.Count == 0)
        {
            // Always allow choosing the car model!
            rows.Add(new TypedGameModifierRow<PlayerModifierCarBody>(car.playerNumber).row);
        }
    }



    /// <summary>
    /// Only in the Menu state, and only while this panel is visible and the enclosing canvas is
    /// enabled, does it park the car in the preview and read input. The player 0 panel does not
    /// call HandleControls from here.
    /// </summary>
    void Update()
	{
		if(car == null)
			return;

		if(car != null)
		{
			if(previouslyHuman != car.playerIsHuman)
			{
				UpdateVisualRepresentation();
			}
			previouslyHuman = car.playerIsHuman;
		}
		
		if(GameController.instance.state == GameController.State.Menu)
        {
            if(Visible && canvas != null && canvas.enabled)
            {
                // Enable my preview camera
                if (enablePreview)
                {
                    if (previewCamera != null)
                    {
                        previewCamera.PlaceCarOnMe(car);

                        previewCamera.enabled = true;
                        previewCamera.camera.enabled = true;
                    }
                }

                if (playerNumber > 0)
                {
                    HandleControls();
                }
                
            }
		}
	}

    bool focussed;
    public void Focus(bool value)
    {
        bool previous = focussed;
        focussed = value;

        if (focussed != previous)
        {
            UpdateVisualRepresentation();
        }
    }

    /// <summary>
    /// Reports true whenever there is no preview camera, whatever the focus flag says; reading
    /// previewCamera may create the camera.
    /// </summary>
    public bool IsFocussed
    {
        get
        {
            if (previewCamera == null)
                return true;

            return focussed;
        }
    }

    /// <summary>
    /// Reassigning each index to itself runs its setter, which wraps the value, mirrors it to the
    /// matching panels and, for the modifier, saves and applies it. If the resulting modifier is
    /// the player-chosen placeholder, the row's default is selected instead.
    /// </summary>
    public void Refresh()
	{
		GetRowsToExamine();
		ResetColourIndex();
        LoadAllModifiers();
		currentRowIndex = currentRowIndex;
		currentModifierIndex = currentModifierIndex;
		
		// If player chosen, move to next one
		if(!inColourRow && currentModifier is GameModifierChosenByPlayers)
		{
			currentModifierIndex = currentRow.GetIndexOfModifier(currentRow.defaultToUseWhenPlayerChosenIsIgnored);
		}
		
		UpdateVisualRepresentation();

		UpdateCarModel();
	}
	
    /// <summary>
    /// Shown only when the car exists, the override is off, and the player is enabled and human;
    /// player 0 is the exception and is shown even as AI. For example, an AI player 3 is hidden.
    /// </summary>
    public void UpdateVisualRepresentation()
    {
        // Now update visible part
        Visible = car != null && !overrideDontShow && ((car.playerIsEnabled && car.playerIsHuman) || playerNumber == 0);

        if (Visible)
        {
            if (!ourCanvas.enabled)
            {
                ourCanvas.enabled = true;
            }
            focusImage.enabled = focussed;

            focusImage.color = car.Color;

            background.color = Globals.instance.playerColours[playerNumber];

            if (inColourRow)
            {
                icon.sprite = XMBRow.instance.playerColourIcon;
                name.text = GameController.instance.playerColourText.ToString().ToUpper();
                value.text = string.Empty;
            }
            else
            {
                icon.color = Color.white;

                icon.sprite = currentModifier.info.icon == null ? XMBRow.instance.emptyImage : currentModifier.info.icon;
                name.text = currentRow.Name.ToString().ToUpper();

                value.text = currentModifier.info.name_Loc.ToUpper();

                // Random selection replaces the modifier's own icon and name.
                if (currentRow.selectedRandom[playerNumber] != GameModifierRow.RandomMode.NotRandom)
                {
                    icon.sprite = XMBRow.instance.randomImage;
                    value.text = XMBRow.instance.randomPerMatch.ToString().ToUpper();
                }
            }

            downArrow.enabled = upArrow.enabled = rightArrow.enabled = leftArrow.enabled = true;
            if (currentRowLocked)
            {
                leftArrow.enabled = false;
                rightArrow.enabled = false;
                lockIcon.enabled = true;
            }
            else
            {
                leftArrow.enabled = true;
                rightArrow.enabled = true;
                lockIcon.enabled = false;
            }

            // The lock icon stays visible when arrows are hidden.
            if (!IsFocussed)
            {
                // not focused? hide arrows. No controls.
                downArrow.enabled = upArrow.enabled = rightArrow.enabled = leftArrow.enabled = false;
            }

            if (previewCamera != null && cameraRectImage != null)
            {
                previewCamera.enabled = true;
                previewCamera.camera.enabled = true;
                previewCamera.camera.targetTexture = GetRenderTextureForPreviewCamera();

                cameraRectImage.texture = renderTexture;
            }
        }
    }

    /// <summary>
    /// If there is no enclosing canvas, this returns the current texture, which may be null.
    /// Otherwise it keeps a 512×512 texture with no depth buffer, releasing and replacing one of
    /// any other size.
    /// </summary>
    RenderTexture GetRenderTextureForPreviewCamera()
    {
        if (canvas == null)
        {
            return renderTexture;
        }

        int width = 512;
        int height = 512;

        if (width > 0 && height > 0)
        {
            if (renderTexture == null || renderTexture.width != width || renderTexture.height != height)
            {
                if (renderTexture != null)
                {
                    Debug.Log("RECREATED RENDER TEXTURE " + width + "," + height + " (was: " + renderTexture.width + "," + renderTexture.height + ")");
                    renderTexture.Release();
                    renderTexture = null;
                }
                else
                {
                    Debug.Log("CREATED RENDER TEXTURE " + width + "," + height + " (no previous one)");
                }

                if (renderTexture == null)
                {
                    RenderTextureFormat renderTextureFormat = RenderTextureFormat.Default;

                    renderTexture = new RenderTexture(width, height, 0, renderTextureFormat);
                }

                renderTexture.width = width;
                renderTexture.height = height;
            }
        }

        return renderTexture;
    }


    /// <summary>
    /// Up lowers the row index and Down raises it. A placeholder modifier reached vertically is
    /// replaced by the row default; one reached horizontally is stepped over in the same direction.
    /// For example, with [A, placeholder, C], pressing Right on A goes to index 1, then to 2 (C).
    /// </summary>
    public void HandleControls()
	{
		if(Up())
		{
			currentRowIndex -= 1;
			// If player chosen, move to next one
			if(currentModifier != null && currentModifier is GameModifierChosenByPlayers)
			{
				currentModifierIndex = currentRow.GetIndexOfModifier(currentRow.defaultToUseWhenPlayerChosenIsIgnored);
			}
		}
		if(Down())
		{
			currentRowIndex += 1;
			// If player chosen, move to next one
			if(currentModifier != null && currentModifier is GameModifierChosenByPlayers)
			{
				currentModifierIndex = currentRow.GetIndexOfModifier(currentRow.defaultToUseWhenPlayerChosenIsIgnored);
			}
		}
		
		if(!currentRowLocked)
		{
			if(Left())
			{
				currentModifierIndex -= 1;
				// If player chosen, move to next one
				if(currentModifier != null && currentModifier is GameModifierChosenByPlayers)
				{
					currentModifierIndex -= 1;
				}
			}
			if(Right())
			{
				currentModifierIndex += 1;
				// If player chosen, move to next one
				if(currentModifier != null && currentModifier is GameModifierChosenByPlayers)
				{
					currentModifierIndex += 1;
				}
			}
		}
		
		if( Up() || Down() || Left() || Right() )
		{
			UpdateVisualRepresentation();
		}
	}
	
	/// <summary>
	/// Player 0 also accepts the shared XMBRow navigation. Otherwise this reads the menu binding of
	/// the player's virtual device, and returns false when there is no device.
	/// </summary>
	bool Up()
	{
		if(playerNumber == 0)
			if(XMBRow.instance.Up())
				return true;
		
		VirtualDevice device = Platform.instance.GetVirtualDevice(playerNumber);
		if(device != null)
		{
            return device.bindingsMenu.Up.WasPressed;
		}
		
		return false;
	}
	bool Down()
	{
		if(playerNumber == 0)
			if(XMBRow.instance.Down())
				return true;
		
		VirtualDevice device = Platform.instance.GetVirtualDevice(playerNumber);
		if(device != null)
		{
            return device.bindingsMenu.Down.WasPressed;
		}
		
		return false;
	}
	bool Left()
	{
		if(playerNumber == 0)
			if(XMBRow.instance.Left())
				return true;
		
		VirtualDevice device = Platform.instance.GetVirtualDevice(playerNumber);
		if(device != null)
		{
            return device.bindingsMenu.Left.WasPressed;
		}
		
		return false;
	}
	bool Right()
	{
		if(playerNumber == 0)
			if(XMBRow.instance.Right())
				return true;
		
		VirtualDevice device = Platform.instance.GetVirtualDevice(playerNumber);
		if(device != null)
		{
            return device.bindingsMenu.Right.WasPressed;
		}
		
		return false;
	}


	/// <summary>
	/// Checks player 0's setting on every row, whatever this panel's playerNumber is.
	/// </summary>
	public bool AnyRowIsSetToPlayerChosen()
	{
		for(int i = 0; i < rows.Count; i++)
		{
			if(rows[i].IsSetToPlayerChosen(0))
			{
				return true;
			}
		}
		
		return false;
	}

    /// <summary>
    /// Writes the backing fields directly, so the other panels skip wrapping, saving and mirroring
    /// back.
    /// </summary>
    void SetOtherPerPlayerVehicleSettingsToMatchOurSettings()
    {
        if (otherMatchingPerPlayerVehicleSettings != null)
        {
            for (int i = 0; i < otherMatchingPerPlayerVehicleSettings.Count; i++)
            {
                PerPlayerVehicleSetting setting = otherMatchingPerPlayerVehicleSettings[i];

                setting._currentColourIndex = _currentColourIndex;
                setting._currentRowIndex = _currentRowIndex;
            }
        }
    }
	
	
    void ControllersChanged(VirtualDevice device)
    {
        UpdateVisualRepresentation();
    }

    void IListenToLanguageChange.OnLanguageChange(Language newLanguage)
    {
        UpdateVisualRepresentation();
    }
}
