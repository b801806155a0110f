/*
 * Lists track buttons for the current style and rebuilds them only when the style has changed
 * since the last open; closing backwards forgets the style, so the next open always rebuilds.
 */
using UnityEngine;
using System;

public class TrackSelectCanvas : ManyScreensCanvas {
    GameStyle lastRenderedGameStyle;
    Array allTrackTypes;

    /// <summary>
    /// All TrackType values are read once here, and CreateItems walks them in this order.
    /// </summary>
    protected override void Start() {
        base.Start();
        allTrackTypes = Enum.GetValues(typeof(GameStyle.TrackType));
    }

    protected override void Open(bool back, bool instant = false) {
        if (GameStyle.currentStyle != lastRenderedGameStyle) {
            ClearItems();
            Init();
        }
        lastRenderedGameStyle = GameStyle.currentStyle;

        base.Open(back, false);

    }

    protected override void Close(bool back, bool instant = false) {
        base.Close(back, instant);
        if (back == true) {
            lastRenderedGameStyle = null;
        }
    }

    // this style of function will need to be overrided for the individual screens
    protected override void CreateItems() {
        base.CreateItems();
        if(GameStyle.currentStyle == null) {
            return;
        }
        // The allowed types form a bit mask, and a type is shown only when all its bits are set:
        // an allowed mask of A|B admits A and B. Every track in each admitted group becomes a
        // button.
        var supportedTypes = GamePreset.currentPreset.trackTypesAllowed;
        for (int i = 0; i < allTrackTypes.Length; i++) {
            var trackTypeToCheckSupport = (GameStyle.TrackType)allTrackTypes.GetValue(i);
            if ((supportedTypes & trackTypeToCheckSupport) == trackTypeToCheckSupport) {
                foreach (GameTrack s in GameTrackGroup.groups[trackTypeToCheckSupport].tracks) {
                    ManyScreenItem itemY = CreateAndAddItem(null);
                    var itemX = itemY as MSItemTrack;
                    itemX.title = s.Name;
                    itemX.track = s;
                }
            }
        }
    }
}
