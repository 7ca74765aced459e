/*
 * Runs the game without a window, one command at a time. Reset clears the shared static engine
 * state. Load builds a scene through Scenes.Build and sends Awake. Frame advances the clocks and
 * sends the engine's messages in a fixed order: Start once, fixed ticks with bodies moved by
 * velocity, Update, LateUpdate, OnGUI, then OnRenderImage to camera objects, and any requested
 * level load comes last. Command holds input around one or more frames, and Show prints the scene
 * as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The engine's part: loads a scene, runs the frame loop in the engine's order and shows the screen.
/// </summary>
public static class Game {
	/// <summary>
	/// Real seconds each frame adds; game time moves by this times Time.timeScale, so at timeScale
	/// 0.5 a frame adds 1/120 s.
	/// </summary>
	public const float FrameTime = 1 / 60f;
	static RenderTexture screenSource = new RenderTexture { name = "screen" };
	static RenderTexture screenTarget = new RenderTexture { name = "target" };

	// A new run: nothing saved, clocks at zero, no input.
	public static void Reset () {
		PlayerPrefs.DeleteAll();
		PRSettings.Store = 0;
		Time.time = Time.fixedTime = Time.realtimeSinceStartup = Time.deltaTime = 0;
		Time.timeScale = 1;
		// Against 1/60 s frames, a 1/30 s physics tick comes about once every two frames at
		// timeScale 1.
		Time.fixedDeltaTime = 1 / 30f;
		Input.keys.Clear();
		Input.buttons.Clear();
		Input.axes.Clear();
		Input.touches.Clear();
		Input.mouseDown = Input.mouseUp = false;
		Input.joystickNames = new string[0];
		Application.platform = RuntimePlatform.Android;
		Cardboard.SDK.CardboardTriggered = false;
	}

	// Replaces the running scene with scene `level` and wakes its objects.
	public static void Load (int level) {
		Scene.objects.Clear();
		Application.loadedLevel = level;
		Application.levelToLoad = -1;
		Scenes.Build(level);
		foreach (MonoBehaviour b in Behaviours())
			b.Send("Awake");
	}

	static List<MonoBehaviour> Behaviours () {
		// Both the object list and each object's components are snapshotted, so scripts may add or
		// remove objects during a pass; objects added mid-pass wait for the next call.
		return Scene.objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>().ToList()).ToList();
	}

	// Sends a message to each enabled behaviour still in the scene, starting the new ones first.
	public static void Broadcast (string message, params object[] args) {
		// The started flag makes Start go to a behaviour only once, before the first message it
		// gets; a behaviour enabled later gets Start on the next broadcast.
		foreach (MonoBehaviour b in Behaviours())
			if (b.enabled && Scene.Contains(b.gameObject) && !b.started) {
				b.started = true;
				b.Send("Start");
			}
		foreach (MonoBehaviour b in Behaviours())
			if (b.enabled && Scene.Contains(b.gameObject))
				b.Send(message, args);
	}

	public static void Frame () {
		Time.realtimeSinceStartup += FrameTime;
		Time.deltaTime = FrameTime * Time.timeScale;
		Time.time += Time.deltaTime;
		// Runs as many fixed ticks as game time allows, catching up after a long frame; at
		// timeScale 0 deltaTime is 0, so no tick runs.
		while (Time.fixedTime + Time.fixedDeltaTime <= Time.time) {
			Time.fixedTime += Time.fixedDeltaTime;
			Broadcast("FixedUpdate");
			foreach (GameObject go in Scene.objects.ToList()) {
				Rigidbody body = go.GetComponent(typeof(Rigidbody)) as Rigidbody;
				if (body != null)
					go.transform.position += body.velocity * Time.fixedDeltaTime;
			}
		}
		Broadcast("Update");
		Broadcast("LateUpdate");
		GUI.draws.Clear();
		foreach (MonoBehaviour b in Behaviours())
			if (b.enabled && Scene.Contains(b.gameObject)) {
				// Reset for each behaviour, so one script's colour, matrix or depth doesn't carry
				// into the next.
				GUI.color = Color.white;
				GUI.matrix = Matrix4x4.identity;
				GUI.depth = 0;
				b.Send("OnGUI");
			}
		foreach (MonoBehaviour b in Behaviours())
			if (b.enabled && b.GetComponent(typeof(Camera)) != null)
				b.Send("OnRenderImage", screenSource, screenTarget);
		// LoadLevel during the frame only sets levelToLoad; the load happens here after every
		// message, and Load puts it back to -1.
		if (Application.levelToLoad >= 0)
			Load(Application.levelToLoad);
	}

	public static void Run (float seconds) {
		// Frames are seconds over FrameTime, rounded: wait 1.5 runs 90 frames, wait 0.001 runs
		// none.
		for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
			Frame();
	}

	// Runs typed command `line`; false once the game should end.
	public static bool Command (string line) {
		// A blank line gives no words and returns true without a frame.
		string[] word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0)
			return true;
		switch (word[0]) {
			case "wait":
				Run(float.Parse(word[1], CultureInfo.InvariantCulture));
				break;
			case "trigger":
				Cardboard.SDK.CardboardTriggered = true;
				Frame();
				Cardboard.SDK.CardboardTriggered = false;
				break;
			case "key":
				// Names match case-insensitively, so key escape works; an unknown name throws.
				KeyCode key = Enum.Parse<KeyCode>(word[1], true);
				Input.keys.Add(key);
				Frame();
				Input.keys.Remove(key);
				break;
			case "touch":
				Input.touches.Add(new Touch { position = Point(word) });
				Frame();
				Input.touches.Clear();
				break;
			case "click":
				// A click spans two frames: the button goes down in the first and up in the
				// second, at the same position.
				Input.mousePosition = Point(word);
				Input.mouseDown = true;
				Frame();
				Input.mouseDown = false;
				Input.mouseUp = true;
				Frame();
				Input.mouseUp = false;
				break;
			case "gamepad":
				Input.joystickNames = new[] { "Gamepad" };
				break;
			case "background":
			case "foreground":
				foreach (MonoBehaviour b in Behaviours())
					b.Send("OnApplicationPause", word[0] == "background");
				Frame();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: wait SECONDS, trigger, key NAME, touch X Y, click X Y, gamepad, background, foreground, quit");
				break;
		}
		return true;
	}

	static Vector2 Point (string[] word) {
		return new Vector2(float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture));
	}

	// What the screen shows: visible GUI texts and textures (at their centre, in pixels from the
	// bottom left), the cars, the sounds playing, this frame's GUI draws, and where the camera is.
	public static string Show () {
		var s = new StringBuilder();
		s.AppendFormat(CultureInfo.InvariantCulture, "-- level {0}, time {1:F2} s\n", Application.loadedLevel, Time.time);
		foreach (GameObject go in Scene.objects) {
			Vector3 p = go.transform.position;
			// Positions are screen fractions scaled to the 1280 by 720 screen, so (0.5, 0.5) shows
			// as at (640, 360).
			string at = string.Format(CultureInfo.InvariantCulture, "at ({0:F0}, {1:F0})", p.x * Screen.width, p.y * Screen.height);
			foreach (Component c in go.components) {
				if (c is GUIText && ((GUIText)c).enabled)
					s.AppendFormat("text    {0}: \"{1}\" {2}\n", go.name, ((GUIText)c).text, at);
				else if (c is GUITexture && ((GUITexture)c).enabled && ((GUITexture)c).texture != null)
					s.AppendFormat("texture {0}: {1} {2}\n", go.name, ((GUITexture)c).texture.name, at);
				else if (c is Car)
					s.AppendFormat("car     {0} at {1}\n", go.name, p);
				else if (c is AudioSource && ((AudioSource)c).isPlaying)
					s.AppendFormat("sound   {0}\n", go.name);
			}
		}
		foreach (GUIDraw d in GUI.draws)
			s.AppendFormat(CultureInfo.InvariantCulture, "draw    {0} alpha {1:F2}\n", d.texture == null ? "-" : d.texture.name, d.color.a);
		Camera camera = Scene.objects.Select(go => go.GetComponent(typeof(Camera)) as Camera).FirstOrDefault(c => c != null);
		if (camera != null)
			s.AppendFormat("camera  {0}\n", camera.transform.position);
		return s.ToString();
	}
}
