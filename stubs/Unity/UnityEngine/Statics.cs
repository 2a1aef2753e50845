// Stands in for UnityEngine's static services: Time, Input, Screen, Application, Debug, Resources, and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;

		public static float deltaTime { get; internal set; } = 0.02f;
		public static float time { get { return (float)now; } }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetMouseButtonUp(int button) { return Engine.mouseUp.Contains(button); }
		public static Vector3 mousePosition { get { return Engine.MousePosition; } }
	}

	public enum KeyCode
	{
		None = 0,
		Tab = 9,
		Return = 13,
		A = 97,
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

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Engine.PersistentDataPath).FullName; }
		}

		/// <summary>
		/// The URL is only added to Engine.OpenedUrls, which the tests read. Unlike Unity, nothing
		/// is opened.
		/// </summary>
		public static void OpenURL(string url)
		{
			Engine.OpenedUrls.Add(url);
		}
	}

	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum SystemLanguage
	{
		Chinese, English, French, Spanish, ChineseSimplified, ChineseTraditional,
	}

	public enum PrimitiveType
	{
		Sphere,
	}

	// The editor's console is not here: messages are dropped.
	public static class Debug
	{
		public static void Log(object message) { }
		public static void LogWarning(object message) { }
		public static void LogError(object message) { }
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

		/// <summary>
		/// Nothing is unloaded and the operation is a bare object. Unity frees unused assets and
		/// its AsyncOperation reports progress, but here loaded resources stay cached in
		/// Engine.resources.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	public class AsyncOperation
	{
	}
}
