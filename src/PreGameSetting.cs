/*
 * Ties one pre-game menu entry to a modifier row. Init must run first, because it finds the child
 * focus image, icon and texts and sets the label from the row's names. Select, Next and Previous
 * step the row's choice within menu-only limits. UpdateVisualReperesentation then redraws the
 * value and icon from the row's first selected modifier.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PreGameSetting : MonoBehaviour
{
    public GameModifierRow row;
    Image focus, icon;
    Text name, value;
    public bool includeCategoryName = true;

    public void Init()
    {
        focus = transform.Find("Focus").GetComponent<Image>();
        icon = transform.Find("Image/Icon").GetComponent<Image>();
        name = transform.Find("Image/Name").GetComponent<Text>();
        value = transform.Find("Image/Value").GetComponent<Text>();

        if (row == null)
        {
            // name.text is read here before it is overwritten, so the message shows the label set
            // on the object itself.
            Debug.LogError("PreGameSetting '" + name.text + "' has no row. This could be a missing modifier in the presets.");
            Debug.Break();
        }

        if (includeCategoryName)
        {
            name.text = BasicWrap.Wrap(row.category._GoName.ToUpper() + " " + row._GoName.ToUpper(), 10);
        }
        else
        {
            name.text = BasicWrap.Wrap(row._GoName.ToUpper(), 10);
        }
    }

    public void Select()
    {
        // Selecting cycles forward, the same as Next.
        Next();
    }

    public void Next()
    {
        row.SetSelectionsToHigher(GameModifierRow.Changable.AtMenuOnly, true);
    }

    public void Previous()
    {
        row.SetSelectionsToLower(GameModifierRow.Changable.AtMenuOnly, true);
    }

    public void Focus(bool focus)
    {
        this.focus.enabled = focus;
    }

    public void UpdateVisualReperesentation()
    {
        var m = row.GetSelectedModifier<GameModifier>(0);

        // With nothing selected, the previous value and icon stay shown.
        if (m == null)
        {
            return;
        }

        // A modifier without info is shown as a slidable number in the row's format, with the
        // custom image.
        if (m.info == null)
        {
            value.text = string.Format(row.numberFormat, (m as GameModifierSlidable).GetValue());
            icon.sprite = XMBRow.instance.customImage;
        }
        else
        {
            value.text = m.info.name_Loc.ToUpper();

            if (m.info.icon != null)
            {
                icon.sprite = m.info.icon;
            }
            else
            {
                icon.sprite = XMBRow.instance.noImage;
            }
        }
    }
}
