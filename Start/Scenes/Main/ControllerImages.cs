// Fills the controller art the menus read: the button-prompt tables (an entry, with blank sprites,
// for every control and key) and the join panel's controller images (blank sprites; a split half
// shows half of the whole pad's image).
using System;
using InControl;

public static class ControllerImages
{
	public static void Build(ButtonImages buttons, PlayerMenuControl join)
	{
		foreach (string table in new[] { "mappingDefault", "mappingPS4", "mappingSwitch", "mappingSwitchRotated" })
		{
			Make.Set(buttons, table, Array.ConvertAll((InputControlType[])Enum.GetValues(typeof(InputControlType)),
				t => new ButtonImages.ControlMapEntryICT(t) { sprite = Make.Sprite(), hold = Make.Sprite() }));
		}
		Make.Set(buttons, "mappingKey", Array.ConvertAll((Key[])Enum.GetValues(typeof(Key)),
			k => new ButtonImages.ControlMapEntryKey(k) { sprite = Make.Sprite(), hold = Make.Sprite() }));

		join.imageDefaut = Image();
		join.imagePlaystation = Image();
		join.imageXbox = Image();
		join.imageSwitch = Image();
		join.imageSwitchJoycon = Image();
		join.imageSwitchPro = Image();
	}

	static PlayerMenuControl.ControllerImage Image()
	{
		return new PlayerMenuControl.ControllerImage { WholeDevice = Make.Sprite(), Outline = Make.Sprite(), FillAmount = 0.5f };
	}
}
