namespace FullInspector.Internal {
    /// <summary>
    /// A value proxy allows users to store a copy of a value on the fly.
    /// </summary>
    public interface fiIValueProxyAPI {
        /// <summary>
        /// Saves the state of the proxy.
        /// </summary>
        void SaveState();

        /// <summary>
        /// Loads the state of the proxy.
        /// </summary>
        void LoadState();

        /// <summary>
        /// The current value for this proxy.
        /// </summary>
        object Value { get; set; }
    }
}
