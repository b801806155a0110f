/*
 * Holds a four-part version number as unsigned 32-bit major, minor, patch and build.
 */
using System;


namespace InControl {
	public struct NativeVersionInfo {
		public UInt32 major;
		public UInt32 minor;
		public UInt32 patch;
		public UInt32 build;
	}
}
