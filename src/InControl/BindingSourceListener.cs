/*
 * Defines a listener that can reset and return a BindingSource for a device.
 */
namespace InControl {
	public interface BindingSourceListener {
		void Reset();
		BindingSource Listen( BindingListenOptions listenOptions, InputDevice device );
	}
}
