// Part of the engine stand-in (UnityEngine): application state, quit request and the data folder.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Set by Quit; the player checks it to stop running frames.</summary>
		public static bool quitRequested;

		/// <summary>Raised once per Quit call.</summary>
		public static event Action quitting;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; } = true;

		/// <summary>
		/// The folder named by the environment variable UNITY_PERSISTENT_DATA_PATH, else "game" under
		/// the local application data folder; read on every call and created when missing.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
						Environment.SpecialFolderOption.DoNotVerify), "game");
				}
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory; } }

		public static void Quit()
		{
			quitRequested = true;
			Action handler = quitting;
			if (handler != null) handler();
		}
	}
}
