// Stand-in for the Unity engine's static services: Time, Screen, Input, Application,
// AsyncOperation, PlayerPrefs (kept in a file under persistentDataPath), LayerMask, Debug,
// Gizmos and SystemInfo. Input is fed by the start program through the stand-in's own members.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static float s_fixed = 0.04f;
		/// <summary>One fixed step a frame, so the frame's delta is the fixed delta, scaled.</summary>
		public static float fixedDeltaTime { get { return s_fixed; } set { s_fixed = value; } }
		public static float deltaTime { get { return s_fixed * timeScale; } }
		public static float timeScale = 1f;
		internal static void Reset() { timeScale = 1f; }
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftControl = 306 }

	public static class Input
	{
		static readonly List<Touch> s_touches = new List<Touch>();
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		public static Touch[] touches { get { return s_touches.ToArray(); } }
		public static Vector3 mousePosition { get; private set; }
		public static bool GetKey(KeyCode k) { return s_keys.Contains(k); }
		/// <summary>
		/// This is the same test as GetKey here, whereas Unity's GetKeyDown is true only in the
		/// frame the key goes down.
		/// </summary>
		public static bool GetKeyDown(KeyCode k) { return s_keys.Contains(k); }
		public static bool GetMouseButton(int button) { return button == 0 && s_touches.Count > 0; }

		/// <summary>Stand-in's own: a finger held down at a screen pixel until Release.</summary>
		public static void Press(float x, float y)
		{
			s_touches.Clear();
			s_touches.Add(new Touch { position = new Vector2(x, y) });
			mousePosition = new Vector3(x, y, 0);
		}
		public static void Release() { s_touches.Clear(); s_keys.Clear(); }
		/// <summary>Stand-in's own: a key pressed for the next frame.</summary>
		public static void PressKey(KeyCode k) { s_keys.Add(k); }
		internal static void EndFrame() { s_keys.Clear(); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public sealed class AsyncOperation
	{
		internal string m_scene;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isPlaying { get { return true; } }
		public static void Quit() { Engine.Quit(); }
		/// <summary>The scene is built at the end of a frame once activation is allowed.</summary>
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadAsync(name); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string s_path;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values == null || s_path != FilePath)
				{
					s_path = FilePath;
					s_values = new Dictionary<string, string>();
					if (File.Exists(s_path))
						foreach (string line in File.ReadAllLines(s_path))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return s_values;
			}
		}

		/// <summary>Stand-in's own: forgets what was read, so the next use reads the file again.</summary>
		public static void Unload() { s_values = null; }
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
		public static int GetInt(string key, int def = 0) { int v; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def; }
		public static float GetFloat(string key, float def = 0f) { float v; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def; }
		public static void SetInt(string key, int v) { Values[key] = v.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float v) { Values[key] = v.ToString("R", CultureInfo.InvariantCulture); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value).ToArray());
		}
	}

	public static class LayerMask
	{
		static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "EnvCollision", "Actor", "Projectile", "Collectable" };
		public static int NameToLayer(string name) { return Array.IndexOf(s_layers, name); }
	}

	public static class Debug
	{
		public static void Log(object m) { Console.Error.WriteLine(m); }
		public static void LogWarning(object m) { Console.Error.WriteLine("Warning: " + m); }
		public static void LogError(object m) { Console.Error.WriteLine("Error: " + m); }
		public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
		/// <summary>
		/// This does nothing here, whereas Unity's Debug.Break pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// This draws nothing here, whereas Unity draws the ray in the scene view.
		/// </summary>
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed string is returned for every device here, whereas Unity returns an identifier
		/// specific to each device.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
	}
}
