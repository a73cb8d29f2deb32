// Stand-in for the Unity engine API, not the engine: platform, input, time, saved prefs, logging,
// file downloads and the Android bridge (which only prints its calls). Members marked
// "stand-in only" are for the player and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }
	public enum KeyCode { None = 0, Return = 13, Escape = 27 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }
	public class RequireComponent : Attribute { public RequireComponent(Type type) {} }
	public class ExecuteInEditMode : Attribute {}
	public class MultilineAttribute : Attribute {}

	public static class Application {
		// stand-in only: settable.
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isEditor;
		public static string dataPath = AppContext.BaseDirectory;

		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		// The scene goes at the end of the frame.
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
	}

	public static class Screen {
		// stand-in only: settable.
		public static int width = 480;
		public static int height = 800;
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get { return 1f / 60; } }
	}

	public static class Input {
		// stand-in only: settable.
		public static Vector3 mousePosition;
		internal static bool mouseHeld;
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldBefore.Contains(key); }

		// stand-in only: moves the pointer, with the mouse button held or not.
		public static void SetMouse(Vector3 position, bool buttonHeld) {
			mousePosition = position;
			mouseHeld = buttonHeld;
		}

		// stand-in only: presses or releases a key.
		public static void SetKey(KeyCode key, bool down) {
			if (down) held.Add(key); else held.Remove(key);
		}

		internal static void EndFrame() { heldBefore = new HashSet<KeyCode>(held); }

		internal static void Reset() {
			held.Clear();
			heldBefore.Clear();
			mouseHeld = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class PlayerPrefs {
		// stand-in only: the file the prefs are kept in; null keeps them in memory.
		public static string file;
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = file != null && File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : 0; }
		public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : ""; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }

		static void Set(string key, string value) {
			Values[key] = value;
			if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
		}

		internal static void Reset() { values = null; }
	}

	// Log lines go to standard error, away from the player's frames.
	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
	}

	// Reads file:// addresses, which is all the game asks of it.
	public class WWW {
		public bool isDone = true;
		public string text;
		public WWW(string url) { text = File.ReadAllText(new Uri(url).LocalPath); }
	}

	// Stand-in for the Android bridge and the ad plugin behind it: prints each call.
	public class AndroidJavaObject {
		protected string className;
		public AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args) { Print(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args) {
			Print(methodName, args);
			return Result<T>(methodName);
		}

		public T GetStatic<T>(string fieldName) {
			Print(fieldName, new object[0]);
			return Result<T>(fieldName);
		}

		T Result<T>(string member) {
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : default(T);
		}

		void Print(string member, object[] args) {
			Console.WriteLine("android: " + className + "." + member + "(" + string.Join(", ", Array.ConvertAll(args, a => a is AndroidJavaObject ? ((AndroidJavaObject)a).className : a)) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {}
	}
}
