/*
 * Unix build architectures: 32-bit x86, 64-bit x86_64, or Universal.
 */
using UnityEngine;

public enum UnixBuildArchitecture
{
	x86,
	x86_64,
	Universal
};
