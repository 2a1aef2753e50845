// Stands in for UnityEngine's static services: Time, Input, Screen, Application, Debug, Resources, and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
		internal static double now;

		public static float deltaTime { get; internal set; } = 0.02f;
		public static float time { get { return (float)now; } }
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)_clock.Elapsed.TotalSeconds; } }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return Engine.mouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return Engine.mouseUp.Contains(button); }
		public static bool GetMouseButton(int button) { return Engine.mouseHeld.Contains(button) || Engine.mouseDown.Contains(button); }
		public static Vector3 mousePosition { get { return Engine.MousePosition; } }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		KeypadEnter = 271,
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullScreen)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.fullScreen = fullScreen;
		}
	}

	public static class Application
	{
		public static string version { get { return Engine.Version; } }
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static SystemLanguage systemLanguage { get { return Engine.Language; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static bool isPlaying { get { return true; } }

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Engine.PersistentDataPath).FullName; }
		}

		public static void OpenURL(string url)
		{
			Engine.OpenedUrls.Add(url);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum SystemLanguage
	{
		Chinese, English, French, German, Japanese, Korean, Spanish, ChineseSimplified, ChineseTraditional, Unknown,
	}

	public enum PrimitiveType
	{
		Sphere, Cube, Plane, Quad,
	}

	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		static void Write(string kind, object message)
		{
			if (Engine.Verbose)
				Console.WriteLine(kind + message);
		}
	}

	public static class Resources
	{
		// A registered asset by exact path, else a file under Resources/ beside the program.
		public static T Load<T>(string path) where T : Object
		{
			if (!Engine.resources.TryGetValue(path, out Object asset) && (asset = FromFile(path)) is not null)
				Engine.resources[path] = asset;
			if (asset is GameObject g && typeof(Component).IsAssignableFrom(typeof(T)))
				return g.GetComponent(typeof(T)) as T;
			return asset as T;
		}

		static Object FromFile(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new[] { ".png", ".jpg", ".txt", ".json", ".bytes" })
			{
				if (!File.Exists(file + ext))
					continue;
				byte[] data = File.ReadAllBytes(file + ext);
				Object asset;
				if (ext == ".png" || ext == ".jpg")
				{
					Texture2D t = new Texture2D(2, 2);
					t.LoadImage(data);
					asset = t;
				}
				else
					asset = new TextAsset(data);
				asset.name = Path.GetFileName(path);
				return asset;
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	public class AsyncOperation
	{
		public bool isDone { get { return true; } }
	}
}
