/*
 * Property attributes that carry data for inspector drawing: a property name with a dirty flag, a
 * float minimum, a method name, and a bare group marker.
 */
namespace UnityEngine.PostProcessing {
    public sealed class GetSetAttribute : PropertyAttribute {
        public readonly string name;
        /// <summary>
        /// dirty is the only field that can change, because name is fixed at construction.
        /// </summary>
        public bool dirty;

        public GetSetAttribute(string name) {
            this.name = name;
        }
    }

    public sealed class MinAttribute : PropertyAttribute {
        public readonly float min;

        public MinAttribute(float min) {
            this.min = min;
        }
    }

    public sealed class TrackballAttribute : PropertyAttribute {
        public readonly string method;

        public TrackballAttribute(string method) {
            this.method = method;
        }
    }

    public sealed class TrackballGroupAttribute : PropertyAttribute {
        public TrackballGroupAttribute() {
        }
    }
}
