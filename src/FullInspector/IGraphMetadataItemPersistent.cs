namespace FullInspector {
    /// <summary>
    /// Interface for persistent graph metadata items. By implementing this type,
    /// you will be included in the serialization with the graph.
    /// </summary>
    public interface IGraphMetadataItemPersistent {
        /// <summary>
        /// Returning false leaves this item out of the graph's serialization.
        /// </summary>
        bool ShouldSerialize();
    }
}
