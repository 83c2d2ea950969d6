// Engine stand-in: UnityEngine.Debug, logging to the console and to EngineHost.Logs; DrawLine draws nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { EngineHost.AddLog(Text(message), false); }
		public static void LogWarning(object message) { EngineHost.AddLog("Warning: " + Text(message), false); }
		/// <summary>
		/// The context is dropped here, while Unity uses it to link the message to that object.
		/// </summary>
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineHost.AddLog("Error: " + Text(message), true); }
		public static void LogException(Exception exception) { EngineHost.AddLog("Exception: " + exception, true); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
