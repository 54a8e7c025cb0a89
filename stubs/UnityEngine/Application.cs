// Stand-in for Unity's engine (Time, Application, scenes loading, Input, Screen, Debug), not Unity's code.
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float realtimeSinceStartup;	// the machine's clock: the host's frames are its time
		public static float deltaTime;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android
	}

	public enum NetworkReachability
	{
		NotReachable
	}

	public enum SystemLanguage
	{
		Chinese, ChineseSimplified, ChineseTraditional, English, Japanese, Korean, Portuguese, Russian, Spanish, Thai,
		Vietnamese, Unknown
	}

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>The setting UNITY_PERSISTENT_DATA_PATH, else a folder in the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StuntRacing");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "en": return SystemLanguage.English;
					case "ja": return SystemLanguage.Japanese;
					case "zh": return CultureInfo.CurrentUICulture.Name.EndsWith("TW") || CultureInfo.CurrentUICulture.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "ru": return SystemLanguage.Russian;
					case "pt": return SystemLanguage.Portuguese;
					case "es": return SystemLanguage.Spanish;
					case "vi": return SystemLanguage.Vietnamese;
					case "th": return SystemLanguage.Thai;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		// This machine reaches no internet.
		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.NotReachable; }
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation(levelName);
			Engine.m_Loading = op;
			return op;
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	/// <summary>
	/// A scene loading: it is loaded at once (progress 0.9) and activated at the end of the frame when allowed.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal readonly string m_Scene;
		public float progress = 0.9f;
		public bool isDone;
		public bool allowSceneActivation = true;

		internal AsyncOperation(string scene)
		{
			m_Scene = scene;
		}

		internal override bool KeepWaiting(float since)
		{
			return !isDone;
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> m_KeysDown = new HashSet<KeyCode>();

		/// <summary>True during the frame in which the host pressed the key.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return m_KeysDown.Contains(key);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Engine.Exceptions.Add(exception);
			Console.WriteLine("Exception: " + exception);
		}
	}
}
