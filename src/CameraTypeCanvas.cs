/*
 * Builds one camera-type menu item for each camera preset that the current game style allows, and
 * picks as the default the item whose preset the current game preset uses. Items are rebuilt on
 * open only when GamePreset.currentPreset differs from the last preset rendered. Closing backward
 * clears that record, so the next open rebuilds. The default lookup walks the preset's entries and
 * then follows its buildUponPreset chain.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CameraTypeCanvas : ManyScreensCanvas
{
	private GamePreset lastRenderedGamePreset;

	protected override void Open(bool back, bool instant = false)
	{
		if (GamePreset.currentPreset != lastRenderedGamePreset)
		{
			ClearItems();
			Init();
		}

		lastRenderedGamePreset = GamePreset.currentPreset;
		base.Open(back, false);
	}

	protected override void Close(bool back, bool instant = false)
	{
		base.Close(back, instant);
		if (back)
		{
			lastRenderedGamePreset = null;
		}
	}

	protected override void CreateItems()
	{
		base.CreateItems();

		// With no current style, the screen keeps only what base.CreateItems made.
		if (GameStyle.currentStyle == null)
			return;

		List<CategoryPreset> cameraPresetsAllowed = GameStyle.currentStyle.cameraPresetsAllowed;

		for (int i = 0; i < cameraPresetsAllowed.Count; i++)
		{
			CategoryPreset cameraPreset = cameraPresetsAllowed[i];
			ManyScreenItem itemGO = CreateAndAddItem(null);
			MSItemCameraType item = itemGO as MSItemCameraType;

			item.title = cameraPreset._GoName;
			item.cameraPreset = cameraPreset;
		}
	}

	public override ManyScreenItem GetDefaultItem()
	{
		if (GamePreset.currentPreset != null)
		{
			ManyScreenItem itemFound = FindItemInPreset(GamePreset.currentPreset);
			if (itemFound != null)
			{
				return itemFound;
			}
		}

		return base.GetDefaultItem();
	}

	/// <summary>
	/// Entries are checked in preset order, and the first entry that matches any item wins. Item
	/// order only decides between items that share the same camera preset.
	/// </summary>
	private ManyScreenItem FindItemInPreset(GamePreset preset)
	{
		for (int i = 0; i < preset.presets.Length; i++)
		{
			for (int j = 0; j < items.Length; j++)
			{
				MSItemCameraType msItemCameraType = items[j] as MSItemCameraType;
				if (preset.presets[i].preset.preset == msItemCameraType.cameraPreset)
				{
					return msItemCameraType;
				}
			}
		}

		// The self-check stops a preset that names itself as its base from recursing forever.
		if (preset.buildUponPreset != null && preset.buildUponPreset != preset)
		{
			return FindItemInPreset(preset.buildUponPreset);
		}

		return null;
	}
}
