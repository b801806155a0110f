/*
 * Pickup modes: fixed, hidden random, visible random or none, with Fixed as zero.
 */
using UnityEngine;

public enum PickupMode
{
	Fixed,
	HiddenRandom,
	VisibleRandom,
	None
};
