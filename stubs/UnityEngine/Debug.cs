// Stand-in for UnityEngine.Debug (Unity's engine can't be had here): the log goes to the console; errors and
// exceptions are counted in EngineLoop.ErrorCount.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			EngineLoop.ErrorCount++;
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			EngineLoop.ErrorCount++;
			Console.WriteLine("Exception: " + exception);
		}
	}
}
