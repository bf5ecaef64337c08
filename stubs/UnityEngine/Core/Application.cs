// Stand-in for UnityEngine (the Unity engine): Application: language, platform, data path, Quit (sets quitRequested for the host).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool quitRequested { get; set; }
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static bool isPlaying => true;
		public static bool isFocused => true;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string version => "1.0";
		public static string productName => "BellaLix";
		public static string identifier => "com.bellalix";
		public static string persistentDataPath
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("BELLALIX_DATA");
				return string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "BellaLix") : env;
			}
		}
		public static string dataPath => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string temporaryCachePath => Path.GetTempPath();

		public static void Quit() => quitRequested = true;
		public static void Quit(int exitCode) => quitRequested = true;
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}
}
