namespace FullSerializer {
    /// <summary>
    /// OptIn is 0, so an uninitialised value means opt-in, not Default.
    /// </summary>
    public enum fsMemberSerialization {
        /// <summary>
        /// Only serialize member properties and fields that are marked with a [fsProperty]
        /// attribute.
        /// </summary>
        OptIn,

        /// <summary>
        /// Serialize member properties and fields unless they are marked to be ignored.
        /// </summary>
        OptOut,

        /// <summary>
        /// Default policy.
        /// </summary>
        Default
    }
}
