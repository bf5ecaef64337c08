// Stand-in for UnityEngine (the Unity engine): Application: language, platform, data path, Quit (sets quitRequested for the host).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool quitRequested { get; set; }
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		// The desktop the host runs on.
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static string persistentDataPath
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("BELLALIX_DATA");
				return string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "BellaLix") : env;
			}
		}

		/// <summary>
		/// Only sets a flag; Unity quits the player.
		/// </summary>
		public static void Quit() => quitRequested = true;
	}
}
