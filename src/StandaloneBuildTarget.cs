/*
 * Standalone build targets: web player, Windows, macOS or Linux, with WebPlayer as zero.
 */
using UnityEngine;

public enum StandaloneBuildTarget
{
	WebPlayer,
	Windows,
	MacOSX,
	Linux,
};
