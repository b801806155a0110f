/*
 * Asset holding a precomputed list of integers, hidden from the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClosestPointPreCalcData : ScriptableObject {
	[HideInInspector]
	public List<int> data;
}
