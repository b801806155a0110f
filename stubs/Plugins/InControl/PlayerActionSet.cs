// Stand-in for InControl's PlayerActionSet: a group of actions read from one device (or the active one) and the keyboard, with the game's titled CreatePlayerAction.
using System.Collections.Generic;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		readonly List<PlayerAction> actions = new List<PlayerAction>();
		readonly List<OneAxisInputControl> axisActions = new List<OneAxisInputControl>();

		protected PlayerActionSet()
		{
			InputManager.AddActionSet(this);
		}

		/// <summary>The device its device bindings read; null means InputManager.ActiveDevice.</summary>
		public InputDevice Device { get; set; }

		public PlayerAction CreatePlayerAction(string name)
		{
			return new PlayerAction(name, this);
		}

		/// <summary>The game's extension: an action with a localized title and subtitle.</summary>
		public PlayerAction CreatePlayerAction(string name, LocalizedTerm title, LocalizedTerm subtitle = null)
		{
			var action = new PlayerAction(name, this);
			action.Title = title;
			action.SubTitle = subtitle;
			return action;
		}

		public PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction)
		{
			var action = new PlayerOneAxisAction(negativeAction, positiveAction);
			axisActions.Add(action);
			return action;
		}

		public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
		{
			return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
		}

		public PlayerAction GetPlayerActionByName(string name)
		{
			foreach (var action in actions)
			{
				if (action.Name == name)
				{
					return action;
				}
			}
			return null;
		}

		/// <summary>Stops updating the set.</summary>
		public void Destroy()
		{
			InputManager.RemoveActionSet(this);
		}

		internal void AddPlayerAction(PlayerAction action)
		{
			actions.Add(action);
		}

		internal void Refresh()
		{
			foreach (var action in actions)
			{
				action.Refresh();
			}
			foreach (var action in axisActions)
			{
				action.Refresh();
			}
		}
	}
}
