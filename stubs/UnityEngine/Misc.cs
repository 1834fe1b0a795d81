// Stand-in for the game engine's static services (Time, Debug, Application, Screen, Input,
// PlayerPrefs, SystemInfo, LayerMask, GUI, Gizmos), written for this project. Input is set by
// the start (host/) or a test; settings come from ProjectSettings/.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public const float step = 0.02f;
		public static float timeScale = 1;
		public static float time;
		public static float unscaledTime;
		public static int frameCount;
		/// <summary>
		/// deltaTime here is always the 0.02 step times timeScale, where Unity measures each frame.
		/// fixedDeltaTime is also scaled and read-only here, while in Unity it is a settable
		/// interval that timeScale does not change.
		/// </summary>
		public static float deltaTime { get { return step * timeScale; } }
		public static float fixedDeltaTime { get { return step * timeScale; } }
		internal static void reset() { timeScale = 1; time = 0; unscaledTime = 0; frameCount = 0; }
		internal static void advance() { frameCount++; time += deltaTime; unscaledTime += step; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Engine.write("Error: " + message); }
		/// <summary>
		/// The DrawLine overloads here and the Gizmos calls below draw nothing in this stub, while
		/// Unity draws them in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static void LoadLevel(string name) { Engine.requestScene(name); }
		/// <summary>
		/// OpenURL only writes the address to the log here, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Engine.write("OpenURL: " + url); }

		static string dataRoot()
		{
			string d = Environment.GetEnvironmentVariable("GAME_DATA");
			return string.IsNullOrEmpty(d) ? Path.Combine(Path.GetTempPath(), "GameData") : d;
		}
		/// <summary>
		/// The data paths sit under the GAME_DATA variable or the system temp folder and are
		/// created when first read, not in the platform folders Unity uses.
		/// </summary>
		public static string persistentDataPath { get { return folder("persistent"); } }
		public static string temporaryCachePath { get { return folder("cache"); } }
		static string folder(string n)
		{
			string p = Path.Combine(dataRoot(), n);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string version { get { return ProjectSettings.get("bundleVersion"); } }
	}

	// The files of ProjectSettings/, each of "key: value" lines.
	static class ProjectSettings
	{
		// The lines of that file split at their first colon; none when it is missing.
		internal static List<KeyValuePair<string, string>> lines(string name)
		{
			List<KeyValuePair<string, string>> l = new List<KeyValuePair<string, string>>();
			string file = Path.Combine(Engine.root, "ProjectSettings", name);
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
				{
					int i = line.IndexOf(':');
					if (i > 0) l.Add(new KeyValuePair<string, string>(line.Substring(0, i).Trim(), line.Substring(i + 1).Trim()));
				}
			return l;
		}

		// A value of ProjectSettings.txt.
		internal static string get(string key)
		{
			foreach (KeyValuePair<string, string> p in lines("ProjectSettings.txt"))
				if (p.Key == key) return p.Value;
			return "";
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Width and height are fixed, settable numbers here, while Unity reports the real screen
		/// through read-only values.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
				return id.Length > 0 ? id : Environment.MachineName;
			}
		}
	}

	public enum KeyCode
	{
		None = 0, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		static Dictionary<KeyCode, int> s_hold = new Dictionary<KeyCode, int>();
		static HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static float s_wheel, s_wheelNext;
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		// Set by the start: a key or mouse button held for the next n frames, the wheel for one frame.
		public static void hold(KeyCode key, int frames) { s_hold[key] = frames; }
		public static void scroll(float delta) { s_wheelNext = delta; }

		internal static void reset()
		{
			s_hold.Clear(); s_held.Clear(); s_down.Clear(); s_up.Clear();
			s_wheel = s_wheelNext = 0; mousePosition = Vector3.zero; touches = new Touch[0];
		}
		internal static void beginFrame()
		{
			HashSet<KeyCode> now = new HashSet<KeyCode>();
			foreach (KeyCode k in new List<KeyCode>(s_hold.Keys))
			{
				if (s_hold[k] > 0) { now.Add(k); s_hold[k]--; }
				else s_hold.Remove(k);
			}
			s_down = new HashSet<KeyCode>(now); s_down.ExceptWith(s_held);
			s_up = new HashSet<KeyCode>(s_held); s_up.ExceptWith(now);
			s_held = now;
			s_wheel = s_wheelNext; s_wheelNext = 0;
		}

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// Every axis but the scroll wheel reads 0 here, while Unity gives real values for its
		/// defined axes and throws for a name it does not know.
		/// </summary>
		public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? s_wheel : 0; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string file() { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		static Dictionary<string, string> values()
		{
			if (s_values != null) return s_values;
			s_values = new Dictionary<string, string>();
			if (File.Exists(file()))
				foreach (string line in File.ReadAllLines(file()))
				{
					int i = line.IndexOf('=');
					if (i > 0) s_values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
				}
			return s_values;
		}
		internal static void reset() { s_values = null; }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def) { string v; return values().TryGetValue(key, out v) ? v : def; }
		public static void SetString(string key, string value) { values()[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float def)
		{
			string v; float f;
			return values().TryGetValue(key, out v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : def;
		}
		public static void SetFloat(string key, float value) { values()[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in values()) lines.Add(Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value));
			File.WriteAllLines(file(), lines);
		}
	}

	public struct LayerMask
	{
		static string[] s_names;
		static string[] names()
		{
			if (s_names != null) return s_names;
			s_names = new string[32];
			foreach (KeyValuePair<string, string> p in ProjectSettings.lines("Layers.txt")) s_names[int.Parse(p.Key)] = p.Value;
			return s_names;
		}
		public static int NameToLayer(string name)
		{
			string[] n = names();
			for (int i = 0; i < n.Length; i++) if (n[i] == name) return i;
			return -1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? (names()[layer] ?? "") : ""; }
	}

	public static class GUI
	{
		static HashSet<string> s_pressed = new HashSet<string>(), s_now = new HashSet<string>();
		// The labels shown in the last OnGUI pass, for the start to print.
		public static List<string> labels = new List<string>();
		static List<string> s_labels = new List<string>();

		public static void press(string label) { s_pressed.Add(label); }
		internal static void reset() { s_pressed.Clear(); s_now.Clear(); labels.Clear(); }
		internal static void begin() { s_now = s_pressed; s_pressed = new HashSet<string>(); s_labels = new List<string>(); }
		internal static void end() { labels = s_labels; }

		/// <summary>
		/// A button reports a click only for a label that press() named before this pass, and only
		/// once, while Unity reports real clicks. Label records its text instead of drawing it.
		/// </summary>
		public static bool Button(Rect position, string text) { return s_now.Remove(text); }
		public static void Label(Rect position, string text) { s_labels.Add(text); }
	}
}

namespace UnityEngine
{
	// Reads file:// addresses only: there is no network here.
	public class WWW
	{
		public string url;
		public string error;
		public byte[] bytes = new byte[0];
		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (!url.StartsWith("file://")) throw new IOException("no network: " + url);
				bytes = File.ReadAllBytes(new Uri(url).LocalPath);
			}
			catch (Exception e) { error = e.Message; }
		}
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}
}
