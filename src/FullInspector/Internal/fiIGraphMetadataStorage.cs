using UnityEngine;

namespace FullInspector.Internal {
    /// <summary>
    /// Restoration is keyed by the target Unity object passed in.
    /// </summary>
    public interface fiIGraphMetadataStorage {
        /// <summary>
        /// Restores the stored graph metadata for the given target.
        /// </summary>
        void RestoreData(UnityEngine.Object target);
    }
}
