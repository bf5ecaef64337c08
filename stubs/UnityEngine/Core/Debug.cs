// Stand-in for UnityEngine (the Unity engine): Debug: Log/LogWarning/LogError/LogException to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Prints a level prefix to standard output instead of writing to Unity's console log with
		/// a stack trace.
		/// </summary>
		static void Write(string prefix, object message) => Console.WriteLine(prefix + (message?.ToString() ?? "Null"));

		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogException(Exception exception) => Write("Exception: ", exception);
	}
}
