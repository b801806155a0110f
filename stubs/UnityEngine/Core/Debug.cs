// Stand-in for Unity's UnityEngine.Debug: logs to standard output (errors and exceptions to standard error); drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always false here, whereas Unity returns true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.Out.WriteLine(Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Console.Error.WriteLine(Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception)
		{
			string trace = string.Join(Environment.NewLine, Array.FindAll((exception.StackTrace ?? "").Split(Environment.NewLine), l => !l.TrimStart().StartsWith("at System.Reflection.")));
			Console.Error.WriteLine(exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + trace);
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError(message); }

		public static void Break() { }
		public static void DebugBreak() { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
