/*
 * Groups native input settings: a 16-bit update rate and two boolean feature toggles.
 */
using System;


namespace InControl {
	public struct NativeInputOptions {
		public UInt16 updateRate;
		public bool enableXInput;
		public bool preventSleep;
	}
}
