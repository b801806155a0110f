using System.Collections.Generic;

namespace FullInspector {
    /// <summary>
    /// Allows an object to arbitrarily save and load data from one or more backends into an external
    /// location.
    /// </summary>
    public interface ISerializedObject {
        /// <summary>
        /// Called when the object should restore whatever information it needs; should mirror SaveState
        /// basically exactly.
        /// </summary>
        void RestoreState();

        /// <summary>
        /// Called when the object should save whatever data it needs.
        /// </summary>
        void SaveState();

        /// <summary>
        /// Flag that callers read and set to track whether RestoreState has been applied.
        /// </summary>
        bool IsRestored { get; set; }


        /// <summary>
        /// Contains the objects this object is referencing
        /// </summary>
        List<UnityEngine.Object> SerializedObjectReferences { get; set; }

        /// <summary>
        /// The serialized state keys for the current data.
        /// </summary>
        List<string> SerializedStateKeys { get; set; }
        /// <summary>
        /// Counterpart of SerializedStateKeys. Both lists are the serialized state, so keep them in
        /// step.
        /// </summary>
        List<string> SerializedStateValues { get; set; }
    }
}
