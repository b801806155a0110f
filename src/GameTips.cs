using UnityEngine;
using UnityEngine.UI;

public class GameTips : UnitySingleton<GameTips> {
    public TipAndImage[] genaralTips;

    
    /// <summary>
    /// Shows a random general tip. Either argument may be null; with no tips the text is cleared,
    /// and the image is hidden when the tip has none.
    /// </summary>
    public void LoadTip(Text textObj, Image imageObj) {
        TipAndImage tip = genaralTips.Length > 0 ? genaralTips[Random.Range(0, genaralTips.Length)] : new TipAndImage();
        if (textObj)
            textObj.text = tip.tip ?? string.Empty;
        if (imageObj) {
            imageObj.sprite = tip.image;
            imageObj.enabled = tip.image != null;
        }
    }
}
