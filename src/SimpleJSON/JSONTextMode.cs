/*
 * Output formats for JSON text: Compact, the zero default, or Indent.
 */
namespace SimpleJSON {
	public enum JSONTextMode {
		Compact,
		Indent
	}
}
