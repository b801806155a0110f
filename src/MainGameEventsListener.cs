using UnityEngine;

/// <summary>
///  The MainGameEventsListener interface is implemented by classes responsible for managing game flow.  The set of methods
///  defined in the interface correspond with significant game flow events and are used to notify observers (clients) of those events.
///  
///  Clients of MainManager subscribe to its specific matchController.MainGameEvents() event.  Classes that can handle game flow events
///  implement this interface and therefore can register a callback with (specific) matchController.   
///  
///  This loose coupling approach should be familar - its a simple form of the Observer Pattern (see Design Patterns by GoF).
/// </summary>
public interface MainGameEventsListener
{
    void OnMatchStart();

    void OnRoundStart();

    void OnRoundEnd();

    void OnMatchEnd();

    void OnReturnToMainMenu();

    void OnSceneLoaded();

    void OnSceneUnloading();

    void OnCountdownEnd();

    /// <summary>
    /// player defaults to null, so a colour change can be raised without naming a player.
    /// </summary>
    void OnColourChange(PlayerObj player = null);

    /// <summary>
    /// Gives the caller the listener's GameObject, which the interface cannot otherwise expose.
    /// </summary>
    GameObject GetGameObject();
}
