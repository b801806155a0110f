/*
 * Relays game lifecycle events from a GameController to the modifier table and checkpoint manager
 * singletons where relevant, then broadcasts them to the controller's listeners via
 * SendToListeners. Wherever a method notifies singletons, it does so before the broadcast, so
 * listeners see modifier and checkpoint state already updated. Match end and return to main menu
 * call Platform.instance.SaveAll after listeners have run.
 */
using UnityEngine;


public static class GameEventExecutor
{
	public static void OnMatchStart(GameController c)
	{
		GameModifierTable.instance.OnMatchStart();
		UnitySingleton<CheckpointManager>.instance.OnMatchStart();
		c.SendToListeners(delegate(MainGameEventsListener l)
		{
			l.OnMatchStart();
		});
	}

	public static void OnMatchEnd(GameController c)
	{
		GameModifierTable.instance.OnMatchEnd();
		c.SendToListeners(delegate(MainGameEventsListener l)
		{
			l.OnMatchEnd();
		});
		Platform.instance.SaveAll();
	}

	public static void OnRoundStart(GameController c)
	{
		// RoundEnder is notified ahead of the modifier table and the checkpoint manager.
		RoundEnder.Instance.OnRoundStartFudge();
		GameModifierTable.instance.OnRoundStart();
		UnitySingleton<CheckpointManager>.instance.OnRoundStart();
		c.SendToListeners(delegate(MainGameEventsListener l)
		{
			l.OnRoundStart();
		});
	}

	public static void OnRoundEnd(GameController c)
	{
		GameModifierTable.instance.OnRoundEnd();
		c.SendToListeners(delegate(MainGameEventsListener l)
		{
			l.OnRoundEnd();
		});
	}

	public static void OnCountdownEnd(GameController c)
	{
		c.SendToListeners(delegate(MainGameEventsListener l)
		{
			l.OnCountdownEnd();
		});
	}

	public static void OnReturnToMainMenu(GameController c)
	{
		GameModifierTable.instance.OnReturnToMainMenu();
		c.SendToListeners(delegate(MainGameEventsListener l)
		{
			l.OnReturnToMainMenu();
		});
		Platform.instance.SaveAll();
	}

	public static void OnSceneLoaded(GameController c)
	{
		c.SendToListeners(delegate(MainGameEventsListener l)
		{
			l.OnSceneLoaded();
		});
	}

	public static void OnSceneUnloading(GameController c)
	{
		c.SendToListeners(delegate(MainGameEventsListener l)
		{
			l.OnSceneUnloading();
		});
	}

	public static void OnColourChange(GameController c, PlayerObj player = null)
	{
		// The device colour is set only when a player with a device is passed; listeners are
		// notified either way, with a null player if none was given.
		if (player != null && player.Device != null)
		{
			player.Device.SetColor(player.Color);
		}
		c.SendToListeners(delegate(MainGameEventsListener l)
		{
			l.OnColourChange(player);
		});
	}
}
