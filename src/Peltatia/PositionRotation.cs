/*
 * A plain value pair of a world position and a rotation. The constructors copy them from a
 * Transform, take both directly, or convert Euler angles with Quaternion.Euler.
 */
using UnityEngine;

namespace Peltatia
{
    public struct PositionRotation
    {
        public Vector3 position;
        public Quaternion rotation;

        public PositionRotation(Transform t)
        {
            position = t.position;
            rotation = t.rotation;
        }

        public PositionRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public PositionRotation(Vector3 position, Vector3 euler) : this(position, Quaternion.Euler(euler)) { }

    }
}
