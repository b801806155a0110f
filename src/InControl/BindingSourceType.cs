/*
 * Kinds of binding source, device, key, mouse or unknown device, with None as zero.
 */
namespace InControl {
	public enum BindingSourceType {
		None,
		DeviceBindingSource,
		KeyBindingSource,
		MouseBindingSource,
		UnknownDeviceBindingSource
	}
}
