/*
 * Reads a control from a given device as either a float value or a boolean state.
 */
namespace InControl {
	public interface InputControlSource {
		float GetValue( InputDevice inputDevice );
		bool GetState( InputDevice inputDevice );
	}
}
