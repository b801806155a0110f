/*
 * Holds one ISerializationOperator in a public static field that any code may set or read.
 */
namespace FullInspector.Serializers.JsonNet {
    public static class JsonNetOperatorHack {
        public static ISerializationOperator ActivateOperator;
    }
}
