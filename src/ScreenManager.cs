/*
 * Keeps a stack of modal dialogs built from a prefab, and only the top one is shown and handles
 * input. Add hides the current top, shows and pushes the new screen, and switches the game into
 * the InDialog state, saving the earlier state first. Back and Clear pop screens and restore that
 * saved state once the stack is empty. Each PGScreen maps menu actions to callbacks and sounds,
 * and swaps its own buttons into the shared status bar while it is shown.
 */
using System.Collections;
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class ScreenManager : UnitySingleton<ScreenManager>
{
	public GameObject prefab;
	public GameObject buttonPrefab;

	// Bug fix. Sometimes we are unable to return to previous state without
	// this and can get left in the InDialog state with no dialogs. This
	// provides backing for the case when there is no previous state.
	public GameController.State previousState;

	private Stack<PGScreen> stack = new Stack<PGScreen>();

	public enum ScreenType 
	{
		Dialog,
		TextEntry
	}

	public enum DialogSoundType
	{
		None,
		Select,
		Cancel,
		DoingWork
	}

	public delegate void ScreenAction (PGScreen screen);

	public class PGScreen
	{
		public string title;
		public string message;
		public ScreenType type;
		public GameObject obj;
		public RectTransform trans;
		public struct AudiableScreenAction 
		{
			public ScreenAction action;
			public DialogSoundType sound;
		}
		/// <summary>
		/// Each PlayerAction can appear only once, because Dictionary.Add throws on a duplicate
		/// key.
		/// </summary>
		public Dictionary<PlayerAction, AudiableScreenAction> actionMap = new Dictionary<PlayerAction, AudiableScreenAction>();
		private RectTransform buttonArea;
		private List<ActionButton> statusBarActions = new List<ActionButton>();
		/// <summary>
		/// A snapshot taken in Show, so that Hide can put back the buttons that were on the status
		/// bar before this screen appeared.
		/// </summary>
		private List<ActionButton> previousStatusBarActions;
		private int frameCount;

		/// <summary>
		/// Builds a screen and pushes it at once; clearStack closes every existing screen before
		/// the push.
		/// </summary>
		public static ScreenManager.PGScreen CreateAndAdd (string title, string message, 
			ScreenManager.ScreenType type = ScreenManager.ScreenType.Dialog,
			bool standardBack = false, bool clearStack = false)
		{
			PGScreen screen = Create(title, message, type, standardBack);

			instance.Add(screen, clearStack);

			return screen;
		}

		public static ScreenManager.PGScreen Create (string title, string message, 
			ScreenManager.ScreenType type = ScreenManager.ScreenType.Dialog,
			bool standardBack = false)
		{
			// The prefab must contain Dialog/Title, Dialog/Message and Dialog/ButtonArea children,
			// because the Find calls below rely on them.
			PGScreen screen = new PGScreen {title = title, message = message, type = type,
				obj = Object.Instantiate(instance.prefab)};

			screen.trans = screen.obj.transform as RectTransform;
			screen.trans.SetParent(instance.transform, false);
			screen.trans.localPosition = Vector2.zero;

			screen.trans.Find("Dialog/Title").GetComponent<Text>().text = title;
			screen.trans.Find("Dialog/Message").GetComponent<Text>().text = message;
			screen.buttonArea = screen.trans.Find("Dialog/ButtonArea") as RectTransform;

			if (standardBack)
			{
				screen.AddStandardBackAction();
			}

			// New screens start hidden; they only become visible when Add calls Show.
			screen.Hide();
			return screen;
		}

		public void AddAction (PlayerAction playerAction, LocalizedTerm text, ScreenAction screenAction, DialogSoundType sound = DialogSoundType.Select)
		{
			actionMap.Add(playerAction, new AudiableScreenAction { action = screenAction, sound = sound });

            if (text == null)
            {
                // With no label given, the button uses the action's own title.
                text = playerAction.Title;
            }

			statusBarActions.Add(new ActionButton(playerAction, text));
		}

		public void AddAction (PlayerAction action, LocalizedTerm text, PGScreen linkToScreen, bool clearStack = false, DialogSoundType sound = DialogSoundType.Select)
		{
			AddAction (action, text,
				new ScreenAction ((PGScreen screen) => {
					// The link is resolved when the button is pressed, not when the action is
					// added.
					instance.Add (linkToScreen, clearStack);
				}), sound);
		}


		public void AddStandardBackAction (LocalizedTerm text = null)
		{
			AddAction(Platform.MenuActionSet.Back, text,
				(PGScreen screen) => {
				instance.Back();
			}, DialogSoundType.Cancel);
		}

		private bool TryPerformAction(PlayerAction action)
		{
			if (action.WasPressed)
			{
				AudiableScreenAction a;
				if (actionMap.TryGetValue(action, out a))
				{
					// The callback runs before the sound; it may push or pop screens, but the
					// other actions polled in the same Update still check this screen.
					a.action(this);
					switch(a.sound)
					{
                        case DialogSoundType.None: break;
						case DialogSoundType.Select: UnitySingleton<MenuSoundHooks>.instance.ExitDialog(false); break;
						case DialogSoundType.Cancel: UnitySingleton<MenuSoundHooks>.instance.ExitDialog(true); break;
						case DialogSoundType.DoingWork: UnitySingleton<MenuSoundHooks>.instance.Select(false); break;
					}

					return true;
				}
			}

			return false;
		}

		public void Update()
		{
			this.frameCount++;

			// Try to reduce accidental button presses on open of a Dialog.
			if (frameCount <= 1)
				return;

			TryPerformAction(Platform.MenuActionSet.Select);
			TryPerformAction(Platform.MenuActionSet.Back);
			TryPerformAction(Platform.MenuActionSet.Advanced);
			TryPerformAction(Platform.MenuActionSet.Customise);
		}

		public void Hide ()
		{
			obj.SetActive(false);

			UnitySingleton<StatusBar>.instance.SetActions(previousStatusBarActions);
		}

		public void Show ()
		{
			frameCount = 0;

			obj.SetActive (true);

			this.previousStatusBarActions = new List<ActionButton>();

			foreach (StatusBarButton button in UnitySingleton<StatusBar>.instance.GetActions())
			{
				this.previousStatusBarActions.Add(button.status);
			}

			UnitySingleton<StatusBar>.instance.SetActions(this.statusBarActions);
		}

		public void Close()
		{
			Hide ();
		}
	}

	/// <summary>
	/// If the game is already InDialog, the saved state is left alone, so stacked dialogs keep the
	/// state from before the first one opened.
	/// </summary>
	public void Add (PGScreen screen, bool clearStack = false)
	{
		if (clearStack)
		{
			this.Clear();
		}

		if (GameController.instance.state != GameController.State.InDialog)
		{
			this.previousState = GameController.instance.state;
		}

		GameController.instance.state = GameController.State.InDialog;

		if (this.stack.Count > 0)
		{
			PGScreen screenAtTop = this.stack.Peek();
			screenAtTop.Hide();
		}

		screen.Show();
		stack.Push(screen);
	}

	public void Back()
	{
		if (stack.Count > 0)
		{
			// The top screen is closed before popping, so its Hide restores the status bar buttons
			// it replaced.
			PGScreen screen = stack.Peek();
			screen.Close();
			stack.Pop();
		}

		if (stack.Count > 0)
		{
			PGScreen screenNewTop = this.stack.Peek();
			screenNewTop.Show();
		}

		// When the last screen is gone, the saved state is restored unless it is Unknown.
		if (stack.Count == 0 && this.previousState != GameController.State.Unknown)
		{
			GameController.instance.state = this.previousState;
		}
	}

	public void Clear()
	{
		while (stack.Count > 0)
		{
			PGScreen screen = stack.Peek();
			screen.Close();
			stack.Pop();
		}

		// Bug fix.
		if (stack.Count == 0 && this.previousState != GameController.State.Unknown)
		{
			GameController.instance.state = this.previousState;
		}
	}

	private bool anyOpen = false;

	void Update () 
	{
		// This is cached once per frame; Add or Back calls made later in the same frame show up in
		// AnyOpen only after the next Update.
		this.anyOpen = this.stack != null && this.stack.Count > 0;

		// Only the top screen is polled, so hidden screens below it ignore input.
		if (stack.Count > 0)
		{
			PGScreen screen = stack.Peek();
			screen.Update();
		}
	}

	public bool AnyOpen()
	{
		return this.anyOpen;
	}
}
