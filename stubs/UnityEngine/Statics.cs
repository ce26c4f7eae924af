// Stand-in for the Unity 4 engine's static services: Application (scene loading through EngineLoop),
// Time, Input state that the start and the tests set, a real PlayerPrefs store, Screen, Debug,
// WWW/AssetBundle/Caching reading local files, the old GUI and the inspector attributes.
// Only the members that the game's scripts and the start call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static string dataPath = Directory.GetCurrentDirectory();
		public static bool isEditor;
		public static int targetFrameRate = -1;
		/// <summary>Every URL the game asked to open, most recent last.</summary>
		public static readonly List<string> openedURLs = new List<string>();
		public static bool quitRequested;

		public static void LoadLevel(string name) { EngineLoop.RequestLoad(name); }
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= EngineLoop.BuildOrder.Length) { Debug.Log("Level " + index + " is not in the build order"); return; }
			EngineLoop.RequestLoad(EngineLoop.BuildOrder[index]);
		}
		public static void OpenURL(string url) { openedURLs.Add(url); }
		public static void Quit() { quitRequested = true; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static int frameCount { get; internal set; }
		internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1; frameCount = 0; }
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class Debug
	{
		public static bool quiet;
		public static void Log(object message) { if (!quiet) Console.WriteLine("[log] " + message); }
	}

	public enum KeyCode { None = 0, Space = 32, A = 97, D = 100, W = 119, UpArrow = 273, RightArrow = 275, LeftArrow = 276 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>The player's input, set by the start or a test; a press or release shows for one frame.</summary>
	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly Dictionary<string, int> downAt = new Dictionary<string, int>(), upAt = new Dictionary<string, int>();
		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void Reset() { held.Clear(); downAt.Clear(); upAt.Clear(); touches = new Touch[0]; mousePosition = Vector3.zero; }

		/// <summary>Holds a virtual button, a key (by its KeyCode name) or a mouse button ("mouse0").</summary>
		public static void Press(string name) { if (held.Add(name)) downAt[name] = Time.frameCount + 1; }
		public static void Release(string name) { if (held.Remove(name)) upAt[name] = Time.frameCount + 1; }

		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { int f; return downAt.TryGetValue(buttonName, out f) && f == Time.frameCount; }
		public static bool GetButtonUp(string buttonName) { int f; return upAt.TryGetValue(buttonName, out f) && f == Time.frameCount; }
		public static bool GetKeyDown(KeyCode key) { return GetButtonDown(key.ToString()); }
		public static bool GetKeyUp(KeyCode key) { return GetButtonUp(key.ToString()); }
		public static bool GetMouseButton(int button) { return GetButton("mouse" + button); }
	}

	/// <summary>A real store of the saved ints; kept in a file when filePath is set.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		public static string filePath;

		static Dictionary<string, int> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, int>();
				if (filePath != null && File.Exists(filePath))
					foreach (string line in File.ReadAllLines(filePath))
					{
						int eq = line.LastIndexOf('=');
						int v;
						if (eq > 0 && int.TryParse(line.Substring(eq + 1), out v)) values[line.Substring(0, eq)] = v;
					}
				return values;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			if (filePath != null) File.WriteAllLines(filePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	/// <summary>A content package: the local file's first line names its main asset.</summary>
	public class AssetBundle : Object
	{
		public Object mainAsset { get; internal set; }
		public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects && mainAsset != null) Object.Destroy(mainAsset); }
	}

	/// <summary>Reads the local file that the URL names at once; a missing file sets error.</summary>
	public class WWW : IDisposable
	{
		public string url { get; private set; }
		public string error { get; private set; }
		public float progress { get; private set; }
		public string text { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) { text = File.ReadAllText(path); progress = 1; }
			else error = "Couldn't open file " + path;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public AssetBundle assetBundle
		{
			get
			{
				if (error != null) return null;
				GameObject main = EngineLoop.Prefab(new GameObject(text.Split('\n')[0].Trim()));
				return new AssetBundle { mainAsset = main, name = Path.GetFileNameWithoutExtension(url) };
			}
		}

		public void Dispose() { }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
