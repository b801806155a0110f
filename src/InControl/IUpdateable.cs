/*
 * Defines an update call taking an unsigned tick count and the frame's delta time.
 */
namespace InControl {
	public interface IUpdateable {
		void Update( ulong updateTick, float deltaTime );
	}
}
