// Stand-in for Unity's runtime statics: Time, Input (fed by EngineHost), Application, Screen, QualitySettings, Debug,
// and the yield instructions (WaitForSeconds, AsyncOperation, ResourceRequest, AssetBundleRequest).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_time;
		internal static float s_deltaTime;
		internal static float s_unscaledTime;
		internal static float s_unscaledDeltaTime;
		internal static float s_timeScale = 1f;

		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float smoothDeltaTime { get { return s_deltaTime; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return s_unscaledTime; } }
		public static int frameCount { get { return Engine.s_frame; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323
	}

	/// <summary>Touches and keys of the current frame, fed by the host one frame at a time.</summary>
	public static class Input
	{
		private static int s_queuedTaps;
		private static readonly List<KeyCode> s_queuedKeys = new List<KeyCode>();
		private static readonly List<KeyCode> s_keysDown = new List<KeyCode>();
		private static Touch[] s_touches = new Touch[0];
		private static int s_nextFingerId;

		internal static void QueueTap() { s_queuedTaps++; }
		internal static void QueueKey(KeyCode key) { s_queuedKeys.Add(key); }

		internal static void Clear()
		{
			s_queuedTaps = 0;
			s_queuedKeys.Clear();
			s_keysDown.Clear();
			s_touches = new Touch[0];
		}

		/// <summary>Touches begun last frame end now; queued taps begin; queued keys are down.</summary>
		internal static void BeginFrame()
		{
			List<Touch> touches = new List<Touch>();
			foreach(Touch t in s_touches)
			{
				if(t.phase == TouchPhase.Began)
				{
					touches.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Ended });
				}
			}
			for(; s_queuedTaps > 0; s_queuedTaps--)
			{
				touches.Add(new Touch { fingerId = s_nextFingerId++ % 10, position = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), phase = TouchPhase.Began });
			}
			s_touches = touches.ToArray();
			s_keysDown.Clear();
			s_keysDown.AddRange(s_queuedKeys);
			s_queuedKeys.Clear();
		}

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Array.Exists(s_touches, t => t.phase == TouchPhase.Began); }
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
		Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
		Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
		Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
		Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
		ChineseTraditional = 41, Unknown = 42
	}

	public static class Application
	{
		internal static int s_loadedLevel;

		public static int loadedLevel { get { return s_loadedLevel; } }
		/// <summary>Number of scenes the host maps to build indices.</summary>
		public static int levelCount { get { return Engine.s_scenes.Length; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		/// <summary>Switches scene at the end of this frame.</summary>
		public static void LoadLevel(int index) { Engine.LoadLevel(index, true); }

		/// <summary>Loads over the next frame (progress 0.9), then switches once allowSceneActivation is true.</summary>
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.LoadLevel(index, false); }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720, refreshRate = 60 }; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		private static int s_level = 3;

		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	/// <summary>Logs go to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
	}

	public class YieldInstruction
	{
	}

	/// <summary>Suspends a coroutine for that many seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>A scene load, resource load or bundle load in progress.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal int m_level;
		internal bool m_immediate;
		internal float m_progress;
		internal bool m_isDone;

		public bool isDone { get { return m_isDone; } }
		public float progress { get { return m_progress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;

		public Object asset { get { return m_asset; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object[] m_assets = new Object[0];

		public Object asset { get { return m_assets.Length > 0 ? m_assets[0] : null; } }
		public Object[] allAssets { get { return m_assets; } }
	}
}
