using System;
using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// Provides access to the active serialization operator which can do things that Unity normally
    /// blocks.
    /// </summary>
    public interface ISerializationOperator {
        /// <summary>
        /// Return the Unity object that was stored under the given key
        /// </summary>
        UnityEngine.Object RetrieveObjectReference(int storageId);

        /// <summary>
        /// Store the Unity object, returning the key for this object that can be deserialized
        /// later.
        /// </summary>
        int StoreObjectReference(UnityEngine.Object obj);
    }
}
