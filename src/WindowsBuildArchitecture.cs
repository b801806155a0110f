/*
 * Windows build architectures: x86, the zero default, or x86_64.
 */
using UnityEngine;

public enum WindowsBuildArchitecture
{
	x86,
	x86_64
};
