// Part of the engine stand-in (UnityEngine): Unity's log, one line per message on standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here, but in Unity it is false in a release player build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		private static void Write(string kind, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(kind == null ? text : kind + ": " + text);
		}

		public static void Log(object message) { Write(null, message, null); }
		public static void Log(object message, Object context) { Write(null, message, context); }
		public static void LogWarning(object message) { Write("Warning", message, null); }
		public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
		public static void LogError(object message) { Write("Error", message, null); }
		public static void LogError(object message, Object context) { Write("Error", message, context); }
		public static void LogException(Exception exception) { Write("Exception", exception, null); }
		public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args), null); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args), null); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args), null); }
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", "", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed", message, null); }
	}
}
