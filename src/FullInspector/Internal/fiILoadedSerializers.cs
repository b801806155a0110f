namespace FullInspector.Internal {
    /// <summary>
    /// Exposes types, not instances, of the loaded serializer providers.
    /// </summary>
    public interface fiILoadedSerializers {
        /// <summary>
        /// The serializer provider that is used by default
        /// </summary>
        System.Type DefaultSerializerProvider { get; }

        /// <summary>
        /// All of the serializer providers that are loaded
        /// </summary>
        System.Type[] AllLoadedSerializerProviders { get; }
    }
}
