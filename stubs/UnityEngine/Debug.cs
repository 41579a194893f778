// Stand-in for UnityEngine.Debug (Unity 4 API): the log, which the host keeps and may print.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Host.AddLog(message == null ? "Null" : message.ToString(), false); }
		public static void LogWarning(object message) { Host.AddLog("Warning: " + message, false); }
		public static void LogError(object message) { Host.AddLog("Error: " + message, true); }
		public static void LogException(Exception exception) { Host.AddLog("Exception: " + exception, true); }
	}
}
