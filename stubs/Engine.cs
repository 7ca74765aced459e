// Stand-in for the engine's runtime services (UnityEngine): time, input, screen, saved
// preferences, application and settings. Plain state that the host's frame loop sets and the
// scripts read. Own code, written from the scripts' calls.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Time {
		public static float time;
		public static float fixedTime;
		public static float fixedDeltaTime = 1 / 30f;
		public static float deltaTime;
		public static float realtimeSinceStartup;
		public static float timeScale = 1;
	}

	public enum KeyCode {
		Return = 13, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
	}

	public struct Touch {
		public Vector2 position;
	}

	// Held keys and buttons, touches, the mouse and named axes, as the host sets them this frame.
	public static class Input {
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static HashSet<string> buttons = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static List<Touch> touches = new List<Touch>();
		public static Vector3 mousePosition;
		public static bool mouseDown;
		public static bool mouseUp;
		public static Vector3 acceleration;
		public static string[] joystickNames = new string[0];

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch (int index) {
			return touches[index];
		}

		public static bool GetKey (KeyCode key) {
			return keys.Contains(key);
		}

		public static bool GetButton (string name) {
			return buttons.Contains(name);
		}

		public static float GetAxis (string name) {
			float value;
			return axes.TryGetValue(name, out value) ? value : 0;
		}

		public static bool GetMouseButtonDown (int button) {
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp (int button) {
			return button == 0 && mouseUp;
		}

		public static string[] GetJoystickNames () {
			return joystickNames;
		}
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	// Saved preferences, kept in memory; a missing key reads 0.
	public static class PlayerPrefs {
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey (string key) {
			return values.ContainsKey(key);
		}

		public static int GetInt (string key) {
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		public static float GetFloat (string key) {
			object value;
			return values.TryGetValue(key, out value) && value is float ? (float)value : 0;
		}

		public static void SetInt (string key, int value) {
			values[key] = value;
		}

		public static void SetFloat (string key, float value) {
			values[key] = value;
		}

		public static void DeleteAll () {
			values.Clear();
		}
	}

	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isEditor = false;
		public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-data")).FullName;
		public static int loadedLevel;
		// The level asked for this frame, -1 for none; the host loads it after the frame.
		public static int levelToLoad = -1;

		public static void LoadLevel (int index) {
			levelToLoad = index;
		}

		// No renderer here: nothing is captured.
		public static void CaptureScreenshot (string filename) {
		}
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public static class QualitySettings {
		public static AnisotropicFiltering anisotropicFiltering;
	}

	public static class RenderSettings {
		public static Material skybox;
	}
}
