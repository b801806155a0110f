using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// Provides a way to store settings data externally.
    /// </summary>
    public interface fiSettingsProcessor {
        /// <summary>
        /// Processes the settings data.
        /// </summary>
        void Process();
    }
}
