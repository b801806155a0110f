/*
 * Reasons a binding source is refused: none, or a duplicate on the action or the set.
 */
namespace InControl {
	public enum BindingSourceRejectionType {
		None,
		DuplicateBindingOnAction,
		DuplicateBindingOnActionSet
	}
}
