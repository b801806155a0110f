using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides its Graphic at start and, at each round start, shows it only when all bits of the current
/// game style are among the chosen styles.
/// </summary>
public class OnlyShowUIInMode : IListenToMainGameEvents {

    [EnumFlag]
    public GameStyle.Style styles;

    private Graphic graphic;

    void Start() {
        graphic = GetComponent<Graphic>();
		graphic.enabled = false;
    }

    public override void OnRoundStart() {
        base.OnRoundStart();
        if ((styles & GameStyle.currentStyle.style) == GameStyle.currentStyle.style) {
            graphic.enabled = true;
        } else {
            graphic.enabled = false;
        }
    }
}
