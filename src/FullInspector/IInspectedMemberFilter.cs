namespace FullInspector {
    /// <summary>
    /// Provides filtering for the properties and methods that are viewed in the inspector. Only
    /// one IInspectedMemberFilter attribute can annotate a class; if two or more are detected,
    /// the behavior is undefined.
    /// </summary>
    public interface IInspectedMemberFilter {
        /// <summary>
        /// Should the inspector show the given property?
        /// </summary>
        /// <param name="property">The property in question</param>
        bool IsInterested(InspectedProperty property);

        /// <summary>
        /// Should the inspector show the given method?
        /// </summary>
        /// <param name="method">The method in question</param>
        bool IsInterested(InspectedMethod method);
    }
}
