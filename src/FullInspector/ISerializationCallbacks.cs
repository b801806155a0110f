namespace FullInspector {
    /// <summary>
    /// Allows a type to execute code before an object is serialized or deserialized
    /// </summary>
    public interface ISerializationCallbacks {
        /// <summary>
        /// This method is called *BEFORE* the type is serialized
        /// </summary>
        void OnBeforeSerialize();

        /// <summary>
        /// This method is called *AFTER* the type is serialized
        /// </summary>
        void OnAfterSerialize();

        /// <summary>
        /// This method is called *BEFORE* the type is deserialized
        /// </summary>
        void OnBeforeDeserialize();

        /// <summary>
        /// This method is called *AFTER* the type is deserialized
        /// </summary>
        void OnAfterDeserialize();
    }
}
