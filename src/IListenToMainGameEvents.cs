/*
 * Supplies empty default handlers for every MainGameEventsListener callback, so a subscriber
 * overrides only the events it needs and inherits no-ops for the rest. There are three variants: a
 * plain MonoBehaviour, a UNET NetworkBehaviour, and a generic singleton marked obsolete with the
 * error flag set, which makes any reference to it fail to compile. GetGameObject hands back the
 * component's own GameObject, so a dispatcher holding only the interface can still reach the
 * object. The networked variant overrides serialization so that it writes and reads nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;

/// <summary>
/// Classes that implement this interface listen to main game events.
/// </summary>
public class IListenToMainGameEvents : MonoBehaviour, MainGameEventsListener
{
	public virtual void OnMatchStart() {}
	public virtual void OnRoundStart() {}
	public virtual void OnRoundEnd() {}
	public virtual void OnMatchEnd() {}
	public virtual void OnReturnToMainMenu() {}
	public virtual void OnSceneLoaded() {}
	public virtual void OnSceneUnloading() {}
	public virtual void OnCountdownEnd() {}
	public virtual void OnColourChange( PlayerObj player = null ){}

	public GameObject GetGameObject() { return gameObject; }
}

public class IListenToMainGameEventsNetworked : NetworkBehaviour, MainGameEventsListener
{
	public virtual void OnMatchStart() {}
	public virtual void OnRoundStart() {}
	public virtual void OnRoundEnd() {}
	public virtual void OnMatchEnd() {}
	public virtual void OnReturnToMainMenu() {}
	public virtual void OnSceneLoaded() {}
	public virtual void OnSceneUnloading() {}
	public virtual void OnCountdownEnd() {}
	public virtual void OnColourChange( PlayerObj player = null ){}

	public GameObject GetGameObject() { return gameObject; }

	#region UNET version control
	void UNetVersion(){}
	/// <summary>
	/// Returning false tells UNET that nothing was written, so this behaviour adds no state to sync
	/// messages.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		return false;
	}
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
	}
	#endregion
}

[Obsolete("This method does not work. Use the UnityGameEventSingleton instead.", true)]
public class IListenToMainGameEventsSingleton<T> : UnitySingleton<IListenToMainGameEvents> where T : IListenToMainGameEvents
{
	public virtual void OnMatchStart() {}
	public virtual void OnRoundStart() {}
	public virtual void OnRoundEnd() {}
	public virtual void OnMatchEnd() {}
	public virtual void OnReturnToMainMenu() {}
	public virtual void OnSceneLoaded() {}
	public virtual void OnSceneUnloading() {}
	public virtual void OnCountdownEnd() {}
	public virtual void OnColourChange( PlayerObj player = null ){}

	public GameObject GetGameObject() { return gameObject; }
}
