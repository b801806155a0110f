using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// Provides a label for the context.
    /// </summary>
    public interface tkContextLabelRequest {
        /// <summary>
        /// Settable, so the context can replace the label it displays.
        /// </summary>
        GUIContent Label { get; set; }
    }
}
