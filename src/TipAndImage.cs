/*
 * Serializable pairing of a tip string with a sprite image.
 */
using System;
using UnityEngine;

[Serializable]
public struct TipAndImage
{
	public string tip;
	public Sprite image;
}
