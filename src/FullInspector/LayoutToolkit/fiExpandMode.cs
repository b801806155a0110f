/*
 * Two layout modes, Expand and Fixed, with Expand as the zero default value.
 */
namespace FullInspector.LayoutToolkit {
	public enum fiExpandMode {
		Expand,
		Fixed
	}
}
