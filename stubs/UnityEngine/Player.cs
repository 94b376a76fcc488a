// Stand-in for Unity's UnityEngine: time, input, screen, application and log. The start sets the input and the screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime;
	}

	public enum KeyCode
	{
		LeftArrow,
		RightArrow,
		UpArrow,
		DownArrow
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static HashSet<KeyCode> heldKeys = new HashSet<KeyCode> ();

		public static bool GetKey (KeyCode key)
		{
			return heldKeys.Contains (key);
		}
	}

	public static class Screen
	{
		public static int width, height;
	}

	public static class Application
	{
		public static string dataPath {
			get { return AppContext.BaseDirectory.TrimEnd (Path.DirectorySeparatorChar); }
		}
	}

	// Printed on the console as it happens, from any thread.
	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogError (object message)
		{
			Console.Error.WriteLine (message);
		}
	}
}
