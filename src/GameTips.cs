using UnityEngine;
using UnityEngine.UI;

public class GameTips : UnitySingleton<GameTips> {
    public TipAndImage[] genaralTips;

    
    /// <summary>
    /// Either argument may be null; each present one is cleared or hidden.
    /// </summary>
    public void LoadTip(Text textObj, Image imageObj) {
        if (textObj)
            textObj.text = string.Empty;
        if (imageObj)
            imageObj.enabled = false;
    }
}
