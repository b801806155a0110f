/*
 * Runs a help screen for the powerups selected on the square, triangle and circle modifier rows,
 * showing each powerup once. Awake registers the static instance, hides the canvas and marks the
 * rows' powerups as still to be shown in a static dictionary, excluding the "none" and match
 * types. Display is a coroutine that turns on blur, opens the zoomed canvas and steps through
 * square, triangle and circle in that order. Each step shows help text and a button sprite, then
 * waits until Update sees Select pressed. A shown powerup is flagged false, so later calls skip it
 * until Awake rebuilds the dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerupTutorialScreen : IListenToMainGameEvents
{
	private void Awake()
	{
		PowerupTutorialScreen.instance = this;
		this.canvas = base.GetComponent<Canvas>();
		this.zoomer = base.GetComponent<CanvasZoomer>();
		this.zoomer.Init();
		this.canvas.enabled = false;
		bool flag = true;
		// The dictionary is rebuilt on every Awake, which drops any earlier shown flags.
		PowerupTutorialScreen.shouldDisplay = new Dictionary<PlayerModifierPowerup, bool>();
		if (this.powerupRowSquare == null || this.powerupRowSquare.modifiers == null)
		{
			return;
		}
		foreach (GameModifier modifier in this.powerupRowSquare.modifiers)
		{
			if (!(modifier is PlayerModifierPowerupNone))
			{
				this.SetShouldDisplay(modifier as PlayerModifierPowerup, flag);
			}
		}
		foreach (GameModifier modifier in this.powerupRowCricle.modifiers)
		{
			if (!(modifier is PlayerModifierPowerupMatchPowerup1))
			{
				this.SetShouldDisplay(modifier as PlayerModifierPowerup, flag);
			}
		}
		foreach (GameModifier modifier in this.powerupRowTriangle.modifiers)
		{
			if (!(modifier is PlayerModifierPowerupMatchPowerup1))
			{
				this.SetShouldDisplay(modifier as PlayerModifierPowerup, flag);
			}
		}
	}

	private bool ShouldDisplay(PowerUpAssignment assignedButton)
	{
		PlayerModifierPowerup powerup = this.GetPowerup(assignedButton);
		// A powerup missing from the dictionary, such as an excluded type, counts as not to be
		// shown.
		return !(powerup == null) && PowerupTutorialScreen.shouldDisplay.ContainsKey(powerup) && PowerupTutorialScreen.shouldDisplay[powerup];
	}

	private void SetShouldDisplay(PlayerModifierPowerup powerup, bool value)
	{
		if (powerup == null)
		{
			return;
		}
		if (PowerupTutorialScreen.shouldDisplay.ContainsKey(powerup))
		{
			PowerupTutorialScreen.shouldDisplay[powerup] = value;
			return;
		}
		PowerupTutorialScreen.shouldDisplay.Add(powerup, value);
	}

	private bool ShouldDisplayAny()
	{
		return this.ShouldDisplay(PowerUpAssignment.Square) || this.ShouldDisplay(PowerUpAssignment.Triangle) || this.ShouldDisplay(PowerUpAssignment.Circle);
	}

	private PlayerModifierPowerup GetPowerup(PowerUpAssignment assignedButton)
	{
		if (assignedButton == PowerUpAssignment.Square)
		{
			return this.powerupRowSquare.GetSelectedModifier<PlayerModifierPowerup>(0);
		}
		if (assignedButton == PowerUpAssignment.Circle)
		{
			return this.powerupRowCricle.GetSelectedModifier<PlayerModifierPowerup>(0);
		}
		// Any value other than the three named buttons falls back to the square row.
		if (assignedButton != PowerUpAssignment.Triangle)
		{
			return this.powerupRowSquare.GetSelectedModifier<PlayerModifierPowerup>(0);
		}
		return this.powerupRowTriangle.GetSelectedModifier<PlayerModifierPowerup>(0);
	}

	public IEnumerator Display()
	{
		// When nothing is pending, this returns before the status bar, blur or canvas are touched.
		if (!this.ShouldDisplayAny())
		{
			yield break;
		}
		UnitySingleton<StatusBar>.instance.SetActions(new ActionButton[]
		{
			Platform.MenuActionSet.StartGame
		});
		GameController.instance.Blur = true;
		this.open = true;
		this.zoomer.Open(false, delegate()
		{
		}, false);
		// With no physical device, keyboard sprites are used instead of controller ones.
		bool usingMouse = Platform.MasterDevice.physicalDevice == null;
		yield return base.StartCoroutine(this.Display(PowerUpAssignment.Square, usingMouse));
		yield return base.StartCoroutine(this.Display(PowerUpAssignment.Triangle, usingMouse));
		yield return base.StartCoroutine(this.Display(PowerUpAssignment.Circle, usingMouse));
		GameController.instance.Blur = false;
		this.open = false;
		this.zoomer.Close(false, true, delegate()
		{
		}, false);
		yield break;
	}

	private IEnumerator Display(PowerUpAssignment assignedButton, bool forMouse = false)
	{
		if (!this.ShouldDisplay(assignedButton))
		{
			yield break;
		}
		PlayerModifierPowerup powerup = this.GetPowerup(assignedButton);
		if (powerup == null)
		{
			yield break;
		}
		// The flag is cleared before the wait, so the powerup is not shown again even if the
		// coroutine is stopped while waiting.
		this.SetShouldDisplay(powerup, false);
		// The help text comes from the square row's modifier of the same runtime type. If the
		// square row has no such type, nothing is shown for this button, although its flag is
		// already cleared.
		powerup = this.GetPowerupForSquare(powerup.GetType());
		if (powerup == null)
		{
			yield break;
		}
		this.text.text = powerup.helpDescription;
		this.powerupText.text = (string)powerup.info.name;
		Sprite sprite = null;
		if (forMouse)
		{
			if (assignedButton != PowerUpAssignment.Square)
			{
				if (assignedButton != PowerUpAssignment.Triangle)
				{
					if (assignedButton == PowerUpAssignment.Circle)
					{
						sprite = this.circleKeyboard;
					}
				}
				else
				{
					sprite = this.triangleKeyboard;
				}
			}
			else
			{
				sprite = this.squareKeyboard;
			}
		}
		else if (assignedButton != PowerUpAssignment.Square)
		{
			if (assignedButton != PowerUpAssignment.Triangle)
			{
				if (assignedButton == PowerUpAssignment.Circle)
				{
					// The base sprite is used when PS4OrXbox(0) returns true or no Xbox sprite is
					// assigned; otherwise the Xbox sprite is used.
					sprite = ((GameController.instance.PS4OrXbox(0) || this.circleXbox == null) ? this.circle : this.circleXbox);
				}
			}
			else
			{
				sprite = ((GameController.instance.PS4OrXbox(0) || this.triangleXbox == null) ? this.triangle : this.triangleXbox);
			}
		}
		else
		{
			sprite = ((GameController.instance.PS4OrXbox(0) || this.squareXbox == null) ? this.square : this.squareXbox);
		}
		this.buttonImageDraw.sprite = sprite;
		this.inputRecieved = false;
		// One frame passes after the flag is cleared before polling starts.
		yield return new WaitForEndOfFrame();
		while (!this.inputRecieved)
		{
			yield return new WaitForEndOfFrame();
		}
		this.inputRecieved = false;
		yield break;
	}

	private void Update()
	{
		// Presses made while the canvas is hidden or the zoom is animating are ignored.
		if (this.canvas.enabled && !this.zoomer.animating && Platform.MenuActionSet.Select.WasPressed)
		{
			this.inputRecieved = true;
		}
	}

	private PlayerModifierPowerup GetPowerupForSquare(Type type)
	{
		// Only exact runtime types match, so a subclass does not, and the first match in the row
		// wins.
		for (int i = 0; i < this.powerupRowSquare.modifiers.Length; i++)
		{
			if (this.powerupRowSquare.modifiers[i].GetType() == type)
			{
				return this.powerupRowSquare.modifiers[i] as PlayerModifierPowerup;
			}
		}
		return null;
	}

	public static PowerupTutorialScreen instance;

	[HideInInspector]
	public CanvasZoomer zoomer;

	private Canvas canvas;

	[HideInInspector]
	public bool open;

	public Text text;

	public Text powerupText;

	public Image buttonImageDraw;

	public Sprite square;

	public Sprite circle;

	public Sprite triangle;

	public Sprite squareXbox;

	public Sprite circleXbox;

	public Sprite triangleXbox;

	public Sprite squareKeyboard;

	public Sprite circleKeyboard;

	public Sprite triangleKeyboard;

	public GameModifierRow powerupRowSquare;

	public GameModifierRow powerupRowCricle;

	public GameModifierRow powerupRowTriangle;

	private static Dictionary<PlayerModifierPowerup, bool> shouldDisplay;

	private bool inputRecieved;
}
