using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Swaps the Image's sprite between PlayStation and Xbox art depending on player 0's controller,
/// choosing once at start.
/// </summary>
public class ControllerSpecificImage : MonoBehaviour {
    private Image targetImage;
    public Sprite playstation;
    public Sprite xbox;
    public bool update;

    void Update() {
        // With update set, the check reruns every frame.
        if (update) {
            Start();
        }
    }

    void Start() {
        if (targetImage == null) {
            targetImage = GetComponent<Image>();
        }
        if (GameController.instance.PS4OrXbox(0)) {
            targetImage.sprite = playstation;
        } else {
            targetImage.sprite = xbox;
        }
    }
}
