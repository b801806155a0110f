/*
 * Distinguishes JSON containers: Array, the zero default, or Object.
 */
using System;

namespace SimpleJSON {
	public enum JSONContainerType {
		Array,
		Object
	}
}
