using System.Collections.Generic;

namespace FullInspector {
    /// <summary>
    /// Provides the attributes to use for the items of a collection.
    /// </summary>
    public interface fiICollectionAttributeProvider {
        /// <summary>
        /// Returned as object, so attributes of any type may be supplied.
        /// </summary>
        IEnumerable<object> GetAttributes();
    }
}
