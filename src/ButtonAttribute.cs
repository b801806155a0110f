using System;
using UnityEngine;

/// <summary>
/// Button attribute for Editor inspector script classes
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
public class ButtonAttribute : PropertyAttribute
{
	/// <summary>
	/// With no label given, Label stays null.
	/// </summary>
	public ButtonAttribute()
	{
		Label = null;
		Color = Color.white;
	}

	public ButtonAttribute(string label)
	{
		Label = label;
		Color = Color.white;
	}

	public ButtonAttribute(string label, byte r, byte g, byte b)
	{
		Label = label;
		// Color32 maps bytes 0..255 onto 0..1 colour channels.
		Color = new Color32(r, g, b, 255); // alpha is always 255
	}

	public string Label { get; private set; }
	public Color Color { get; private set; }
}
