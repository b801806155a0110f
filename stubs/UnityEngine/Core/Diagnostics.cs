// Stand-in for Unity's UnityEngine.Profiling.Profiler (samples do nothing) and UnityEngine.Assertions.Assert (failures logged).
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static void BeginSample(string name) { }
		public static void BeginSample(string name, Object targetObject) { }
		public static void EndSample() { }
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null) { if (!condition) Debug.LogError("Assertion failed. " + message); }
		public static void IsFalse(bool condition, string message = null) { IsTrue(!condition, message); }
		public static void IsNotNull(object value, string message = null) { IsTrue(value != null && !(value is Object o && !o), message); }
	}
}
