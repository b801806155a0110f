using System.Linq;
using UnityEngine;

/// <summary>
/// The game-mode screen. Its items depend on the current style, so they are rebuilt whenever the
/// style differs from the one last shown.
/// </summary>
public class NewGameModesCanvas : ManyScreensCanvas {

    /*
        The breadcrumbs work like this, they store data about the previous item you clicked (i.e "Battle Maps").
        and checks whether the data is different. If the name is different from what its compared to, its gonna
        rebuild the whole breadcrumb.
        The breadcrumbs are site specific, but the canvas and its items persist.
        The breadcrumbs identify the site through name data.
        Items connect to their own site through indexing.
        the canvases are created from items when the breadcrumb says to, because it is sitespecific.
        Items are created from a per site basis, for example you cant have the same canvas and items
        for local splitscreen and online, they need to have different items (they have different folders).
        Items dont store data, they only pass through. They are created from the MSItem
        prefab and indexed. Individual specialised UI items then tick
        the item, which is checked by the canvas only. The canvas then indexes the body items
        and then presents them to you. In the body its definitely not specialised.
        Specialised items inherit from the MSitem class. You can change ordering of items through the
        ManyScreenCanvas Screenhelpers boolean
    */

    GameStyle lastRenderedGameStyle;

    protected override void Open(bool back, bool instant = false) {

        // Presets are initialised before the first build, so the modes listed are available.
        if (items == null || items.Length == 0) {
            UnitySingleton<GamePresets>.instance.Init();
        }
        if (GameStyle.currentStyle != lastRenderedGameStyle) {
            ClearItems();
            Init();
        }
        lastRenderedGameStyle = GameStyle.currentStyle;

        base.Open(back, false);

    }

    protected override void Close(bool back, bool instant = false) {
        base.Close(back, instant);
        // Leaving backwards forgets the rendered style, so the screen rebuilds on the next visit.
        if(back == true) {
            lastRenderedGameStyle = null;
        }
    }


    protected override void CreateItems() {
        base.CreateItems();
        if (GameStyle.currentStyle == null) {
            return;
        }
        // The style's modes, then the custom modes saved from the customise screen.
        var allowedModes = GameStyle.currentStyle.allowedGameModes.Concat(UnitySingleton<GamePresets>.instance.presets.Where(p => p.isCustom)).ToArray();
        for (int i = 0; i < allowedModes.Length; i++) {
            var mode = allowedModes[i];
            ManyScreenItem itemY = CreateAndAddItem(null);
            var itemX = itemY as MSItemGameMode;
            itemX.title = mode.Name;
            itemX.preset = mode;
            if (mode.thumb != null) {
                itemX.image.sprite = mode.thumb;
            }
            // At most 20 modes are listed. The break comes after the item is added, so index 19 is
            // still included.
            if (i >= 19) {
                break;
            }
        }
    }
}
