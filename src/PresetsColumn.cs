/*
 * Holds a column of game preset entries: a leading "Customise" button followed by one item per
 * entry in GamePresets.instance.presets. Each item is built from a prefab whose child objects
 * supply its image, lock icon and focus glow. When a focused, unlocked item is selected, it
 * becomes current, applies its preset and refreshes the row. The current preset drives which item
 * gets focus and which one gets a selection border; a null current maps to the Customise item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using System.IO;
using UnityEngine.Networking;
using UnityEngine.UI;


public class PresetsColumn : XMBColumn
{
    public static PresetsColumn instance;
    List<XMBPresetItem> itemsPresets;
    /// <summary>
    /// The column field lets UIUpdate write back to the owning column. isSaveCustomButton marks the
    /// Customise entry, which can be highlighted but never selected.
    /// </summary>
    public class XMBPresetItem : XMBItem
    {
        public GamePreset preset;
        public GameModifierRow.RandomMode randomMode;
        public XMBColumn column;
        public bool isSaveCustomButton;

        /// <summary>
        /// The prefab must have FocusGlow, FocusGlowBack and Locked children (Locked sits under
        /// WholeButton when that exists), or the lookups throw. The image comes from Icon if
        /// present, otherwise from WholeButton/Image, WholeButton itself, or the root.
        /// </summary>
        static T Create<T>(RectTransform parent, XMBColumn column, bool saveCustomButton) where T : XMBPresetItem, new()
        {
            T val = new T();
            
            RectTransform rect = GameObject.Instantiate(val.Prefab()).GetComponent<RectTransform>();
            rect.SetParent(parent, false);
            val.obj = rect;
            val.text = rect.GetComponentInChildren<Text>();
            val.button = rect.GetComponent<Button>();
            Transform icon = rect.Find("Icon");
            Transform wb = rect.Find("WholeButton");
            val.focusGlow = rect.Find("FocusGlow").GetComponent<Image>();
            val.focusGlowBack = rect.Find("FocusGlowBack").GetComponent<Image>();
            if (wb == null)
            {
                if (icon == null)
                {
                    val.image = val.obj.GetComponent<Image>();
                } else
                {
                    val.image = icon.GetComponent<Image>();
                }
                val.locked = rect.Find("Locked").GetComponent<Image>();
            } else
            {
                if (icon == null)
                {
                    Transform im = wb.Find("Image");
                    if (im == null)
                    {
                        val.image = wb.GetComponent<Image>();
                    } else
                    {
                        val.image = im.GetComponent<Image>();
                    }
                } else
                {
                    val.image = icon.GetComponent<Image>();
                }
                val.locked = wb.Find("Locked").GetComponent<Image>();
            }
            val.multiSelect = rect.GetComponent<MultiplePlayerSelect>();
            val.column = column;
            val.isSaveCustomButton = saveCustomButton;
            return val;
        }
        public static T Create<T>(string name, Sprite icon, GameModifierRow.RandomMode randomMode, RectTransform parent, XMBColumn column, bool saveCustomButton) where T : XMBPresetItem, new()
        {
            T val = Create<T>(parent, column, saveCustomButton);
            if (val.text != null)
            {
                // The name is uppercased before BasicWrap.Wrap with a width of 10. A missing icon
                // falls back to XMBRow's noImage.
                val.text.text = BasicWrap.Wrap(name.ToUpper(), 10);
            }
            val.image.sprite = icon == null ? XMBRow.Instance.noImage : icon;
            val.randomMode = randomMode;
            return val;
        }
        public static T Create<T>(string name, Sprite icon, RectTransform parent, XMBColumn column, bool saveCustomButton) where T : XMBPresetItem, new()
        {

            T val = Create<T>(name, icon, GameModifierRow.RandomMode.NotRandom, parent, column, saveCustomButton);
            if (val.multiSelect != null)
            {
                val.multiSelect.Init(false, -1);
            }
            return val;
        }
        public static XMBPresetItem Create(GamePreset preset, RectTransform parent, XMBColumn column, bool saveCustomButton)
        {
            // No icon is passed, so preset items always show noImage. The lock state comes from
            // the preset.
            XMBPresetItem val = Create<XMBPresetItem>(preset.name, null, parent, column, saveCustomButton);
            val.preset = preset;

            val.SetLocked(preset.Locked);

            if (val.multiSelect != null)
            {
                val.multiSelect.Init(false, -1);
            }
            return val;
        }
        public override bool UIUpdate(bool focussed)
        {
            // Highlighting happens on focus alone, before any selection check. The save-custom
            // button stops there and returns false.
            if (FocussedAndUnlocked(focussed))
            {
                PresetsColumn.instance.highlighted = preset;
                if (isSaveCustomButton)
                {
                    return false;
                }
                bool selected = XMBRow.Select();
                if (selected)
                {
                    (column as PresetsColumn).current = preset;
                    if (preset != null)
                    {
                        preset.Apply(true);
                        XMBRow.Instance.RefreshAll();
                    }
                    return true;
                }
            }
            return false;
        }
        protected bool FocussedAndUnlocked(bool focussed)
        {
            // A null preset counts as unlocked, so the Customise item is always focusable.
            return focussed && (preset == null || !preset.Locked);
        }
        protected virtual GameObject Prefab()
        {
            return XMBRow.Instance.modifierPrefab;
        }
    }
    
    [HideInInspector]
    public GamePreset current;
    
    [HideInInspector]
    public GamePreset highlighted;

    private void Awake()
    {
        instance = this;
    }
    public override string GetName()
    {
        return "Game Presets";
    }

    /// <summary>
    /// Reading always gives false, while assignments still reach the base class.
    /// UpdateUIRepresentation therefore passes false to every multiSelect.
    /// </summary>
    public override bool visible
    {
        get { return false; }
        set
        {
            base.visible = value;
        }
    }
    public void ChangeToCustom()
    {
        // A null current matches the Customise item, whose preset is null, so that item gets the
        // focus and the border.
        current = null;
        Refresh();
    }

    protected override void InitColumn(bool reset = false)
    {
        RectTransform rect = GetComponent<RectTransform>();
        // The Customise item sits at index 0, so preset i ends up at index i + 1.
        items.Add(XMBPresetItem.Create<XMBPresetItem>("Customise", XMBRow.Instance.customImage, rect, this, true));
        for (int i = 0; i < GamePresets.instance.presets.Count; i++)
        {
            items.Add(XMBPresetItem.Create(GamePresets.instance.presets[i], rect, this, false));
        }
        if (!reset)
        {
            // The loop does not stop early, so if several presets are default, the last one
            // becomes current. A reset keeps the existing current.
            for (int i = 0; i < GamePresets.instance.presets.Count; i++)
            {
                if (GamePresets.instance.presets[i].IsDefault)
                {
                    current = GamePresets.instance.presets[i];
                }
            }
        }

        itemsPresets = new List<XMBPresetItem>();
        foreach (XMBColumn.XMBItem item in items)
        {
            // The cast expects every entry in items to be an XMBPresetItem.
            itemsPresets.Add((XMBPresetItem)item);
        }
    }
    protected override void InitGrouping()
    {

    }

    public override void SetFocusToSelected(bool firstTime = false)
    {
        // Focus goes to the last item whose preset equals current. If nothing matches, focusItem
        // keeps its previous value.
        for (int i = 0; i < itemsPresets.Count; i++)
        {
            if (current == itemsPresets[i].preset)
            {
                focusItem = i;
            }
        }
        if (firstTime)
        {
            // On first entry, index 1 (the first real preset) overrides the match above.
            focusItem = 1;
        }
    }



    protected override void UpdateUIRepresentation()
    {
        for (int i = 0; i < itemsPresets.Count; i++)
        {
            // Each item needs a MultiplePlayerSelect on its prefab. Only the item matching current
            // gets the full border.
            itemsPresets[i].multiSelect.Visible(visible);
            itemsPresets[i].multiSelect.SetAllBorder(current == itemsPresets[i].preset);
        }
    }
}
