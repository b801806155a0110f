/*
 * Holds sprite choices per controller family with no behaviour of its own; the Obsolete attribute
 * makes the compiler warn wherever it is referenced.
 */
using UnityEngine;
using System;

[Obsolete("Requires redesign utilising VirtualDevice. See PlayerMenuControl.cs as an example.")]
public class ControllerSpecificSprite : MonoBehaviour {
    public SpriteRenderer targetSprite;
    public Sprite playstation;
    public Sprite xbox;
    public Sprite logitech;
    public Sprite windows;
    public Sprite nonePresent;
    public bool update;
}
