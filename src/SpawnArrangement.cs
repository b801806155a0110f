/*
 * Spawn arrangement layouts, from SingleFile at zero through to staggered two-by-two.
 */
using UnityEngine;

public enum SpawnArrangement
{
	SingleFile,
	LandRush,
	TwoByTwo,
	FourAcrossStaggered,
	TwoByTwoStaggered,
}
