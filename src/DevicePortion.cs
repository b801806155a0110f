/*
 * Bit flags for device halves: Left is 1, Right is 2, and Whole is 1 | 2 = 3.
 */
using UnityEngine;

public enum DevicePortion
{
	Left 	= 1 << 0,
	Right 	= 1 << 1,
	Whole 	= Left | Right
};
