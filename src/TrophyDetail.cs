/*
 * Serializable trophy data: name, description, required value, debug text and icon sprite.
 */
using System;
using UnityEngine;

[Serializable]
public struct TrophyDetail
{
	public string name;
	public string description;
	public int requiredValue;
	public string debugString;
	public Sprite icon;
}
