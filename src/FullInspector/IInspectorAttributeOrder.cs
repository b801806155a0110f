namespace FullInspector {
    /// <summary>
    /// Provides the order in which an attribute is applied in the inspector.
    /// </summary>
    public interface IInspectorAttributeOrder {
        /// <summary>
        /// A double, so a new attribute can be ordered between existing values.
        /// </summary>
        double Order { get; }
    }
}
