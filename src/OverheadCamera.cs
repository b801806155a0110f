/*
 * A FixedCamera subclass that adds no members; all of its behaviour comes from FixedCamera.
 */
using UnityEngine;

public class OverheadCamera : FixedCamera
{
	
}
