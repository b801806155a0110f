/*
 * Holds the UI references for the custom game screen and which of its two panes is active. Awake
 * publishes the object through a static instance, so the last object to wake is the one other code
 * sees.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;

public class OpenCustomGame : MonoBehaviour {

    public Image controllerDisplay;
    public Image modifiersImage;
    public Image gameModesImage;

    public GameObject gameModesPane;
    public GameObject modifiersPane;
    public Animator animator;

    public static OpenCustomGame instance;

    public enum State
    {
        Neither,
        GameModes,
        Modifiers
    }
    /// <summary>
    /// Starts as Neither, meaning neither the game modes pane nor the modifiers pane is chosen.
    /// </summary>
    public State state = State.Neither;

    void Awake()
    {
        instance = this;
    }
}
