/*
 * Names the two build kinds, with Release as value zero and Debug as one.
 */
using UnityEngine;

public enum BuildType
{
	Release,
	Debug,
};
