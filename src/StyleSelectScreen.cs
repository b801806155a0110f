/*
 * Creates one style button per entry in the GameStyles singleton, in that list's order, giving
 * each its menu text, its image when one is set, and the style it applies.
 */
using UnityEngine;

public class StyleSelectScreen : ManyScreensCanvas {

    public GameStyle.Style[] styleOrder = new GameStyle.Style[] {
        GameStyle.Style.Knockout,
        GameStyle.Style.Race,
        GameStyle.Style.TimeTrial,
        GameStyle.Style.Battle
    };

    protected override void CreateItems() {
        base.CreateItems();

        var styles = UnitySingleton<GameStyles>.instance.styles;

        foreach (GameStyle style in styles) {
            ManyScreenItem itemY = CreateAndAddItem(null);
            var itemX = itemY as MSItemStyle;
            itemX.title = style.menuText;
            if (style.menuImage) {
                itemX.image.sprite = style.menuImage;
            }
            itemX.style = style;
        }
    }
}
