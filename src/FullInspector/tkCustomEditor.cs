namespace FullInspector {
    /// <summary>
    /// Labels usage as a custom editor.
    /// </summary>
    public interface tkCustomEditor {
        /// <summary>
        /// Returns the control editor used for this custom editor.
        /// </summary>
        tkControlEditor GetEditor();
    }
}
