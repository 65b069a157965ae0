// Stand-in for Unity 4's static services (GUI, Input, Screen, Time, Random, Debug, PlayerPrefs,
// SystemInfo, Application, Resources) and the WWW and WaitForSeconds that coroutines yield.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {

	// A button is pressed in the frame whose click lies in its rect; the first such button takes the click.
	public static class GUI {
		internal static readonly List<string> items = new List<string>();
		internal static Vector2? click;

		public static bool Button(Rect position, Texture image) { return Button(position, image, null); }

		public static bool Button(Rect position, Texture image, GUIStyle style) {
			items.Add("button " + Item(position, image));
			if (click.HasValue && position.Contains(click.Value)) {
				click = null;
				return true;
			}
			return false;
		}

		public static void Label(Rect position, Texture image) { items.Add("label " + Item(position, image)); }

		static string Item(Rect r, Texture image) {
			return (image == null ? "none" : image.name) + " " + Math.Round(r.x) + "," + Math.Round(r.y) + "," + Math.Round(r.width) + "," + Math.Round(r.height);
		}
	}

	public static class Input {
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.click.HasValue; }
		public static bool GetKeyDown(KeyCode key) { return Engine.key == key; }
	}

	public static class Screen {
		public static int width { get { return 1136; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout;
		public static void SetResolution(int width, int height, bool fullscreen) {}
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime;
		public static double time;		// game time, scaled, that WaitForSeconds counts in
	}

	public static class Random {
		static System.Random rng = new System.Random();
		public static int seed { set { rng = new System.Random(value); } }

		// The upper bound is left out.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}

	public static class Debug {
		public static void Log(object message) { Engine.Log.WriteLine(message); }
	}

	// Kept in a JSON file (setting UNITY_PREFS, default playerprefs.json), read again when the setting changes.
	public static class PlayerPrefs {
		static string loadedFrom;
		static Dictionary<string, JsonElement> values;

		static Dictionary<string, JsonElement> Values() {
			string path = Environment.GetEnvironmentVariable("UNITY_PREFS") ?? "playerprefs.json";
			if (path != loadedFrom) {
				loadedFrom = path;
				values = File.Exists(path)
					? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
					: new Dictionary<string, JsonElement>();
			}
			return values;
		}

		static void Set(string key, object value) {
			Values()[key] = JsonSerializer.SerializeToElement(value);
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
		}

		public static string GetString(string key) {
			JsonElement v;
			return Values().TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
		}

		public static int GetInt(string key) {
			JsonElement v;
			return Values().TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0;
		}

		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value); }
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier {
			get { return Environment.GetEnvironmentVariable("DEVICE_ID") ?? Environment.MachineName; }
		}
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(int index) {
			if (index < 0 || index >= Engine.SceneCount) {
				Debug.Log("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.RequestLoad(index);
		}

		public static void LoadLevel(string name) {
			int index = Engine.SceneIndex(name);
			if (index < 0) {
				Debug.Log("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.RequestLoad(index);
		}

		public static void Quit() { Engine.Quit(); }
	}

	public static class Resources {
		public static Object Load(string path) { return Engine.Prefab(path); }
	}

	// Makes no network call: done at once, its texture a placeholder named by the URL.
	public sealed class WWW {
		public readonly string url;
		public WWW(string url) { this.url = url; }
		public Texture2D texture { get { return new Texture2D(url); } }
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
