namespace FullInspector {
    /// <summary>
    /// Holds the metadata of one child within the graph.
    /// </summary>
    public struct fiGraphMetadataChild {
        /// <summary>
        /// The metadata of the child
        /// </summary>
        public fiGraphMetadata Metadata;
    }
}
