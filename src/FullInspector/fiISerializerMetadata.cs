using FullSerializer;
using System;

namespace FullInspector {
    /// <summary>
    /// Contains meta data about the serializer, such as what attributes it should be
    /// used with and the guid.
    /// </summary>
    public interface fiISerializerMetadata {
        /// <summary>
        /// The serializer's GUID
        /// </summary>
        Guid SerializerGuid { get; }

        /// <summary>
        /// The type of the serializer
        /// </summary>
        Type SerializerType { get; }

        /// <summary>
        /// Return all of the attributes that must be applied in order to use the serializer on
        /// a given member.
        /// </summary>
        Type[] SerializationOptInAnnotationTypes { get; }
        /// <summary>
        /// Counterpart of the opt-in list: members marked with any of these attribute types are
        /// left out by this serializer.
        /// </summary>
        Type[] SerializationOptOutAnnotationTypes { get; }
    }
}
