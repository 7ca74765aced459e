/*
 * Builds each scene by creating objects and components in code and filling the fields the scripts
 * read. Build picks Splash for level 0, Menu for 1 and Race for anything else. Small helpers make
 * blank named textures, GUI elements at screen fractions, rows of hidden buttons and bare sound
 * sources. Cars, the track and the result labels are made as prefabs, taken out of the running
 * scene so only their clones take part. Game.Load calls Build after clearing the scene and before
 * sending Awake, so every field here is set before any script wakes.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's three scenes, built in code as the engine's scene files would: every field that a
/// script reads is set, and the art is blank textures known by their names.
/// </summary>
public static class Scenes {
	// The race track: a closed circle of TrackPoints points about 10 m apart.
	public const int TrackPoints = 82;
	/// <summary>
	/// The circle is 2 · π · 130 ≈ 817 m long, so 82 points come about 9.96 m apart.
	/// </summary>
	public const float TrackRadius = 130;

	/// <summary>
	/// Any level other than 0 or 1, negative ones included, builds the race.
	/// </summary>
	public static void Build (int level) {
		if (level == 0) Splash();
		else if (level == 1) Menu();
		else Race();
	}

	static Texture2D Tex (string name) {
		return new Texture2D { name = name };
	}

	/// <summary>
	/// Names run from name0: Texs("quit", 3) gives quit0, quit1 and quit2.
	/// </summary>
	static Texture[] Texs (string name, int count) {
		return Enumerable.Range(0, count).Select(i => (Texture)Tex(name + i)).ToArray();
	}

	static Component Add (GameObject go, Type type) {
		return go.AddComponent(type);
	}

	// A GUI element at screen fractions (x, y) of size (w, h), with the (1,1,0) angles that the
	// scripts' ButtRect reads as size factors; a texture, a text, or both.
	static Transform Gui (string name, float x, float y, float w, float h, bool shown, string texture, string text = null) {
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(w, h, 1);
		go.transform.localEulerAngles = new Vector3(1, 1, 0);
		// Only a null name skips the GUITexture, so callers that later read guiTexture pass a
		// name; the shown flag sets enabled only on components made here.
		if (texture != null) {
			var t = (GUITexture)Add(go, typeof(GUITexture));
			t.texture = Tex(texture);
			t.enabled = shown;
		}
		if (text != null) {
			var t = (GUIText)Add(go, typeof(GUIText));
			t.text = text;
			t.enabled = shown;
		}
		return go.transform;
	}

	// A row of hidden buttons named name[0], name[1], ...
	static Transform[] Row (string name, int count, float x, float y, float step, float w = 0.1f, float h = 0.1f) {
		// Button i sits at x + i · step, and its texture name drops the brackets:
		// Row("setup_butt", 7, 0.1, 0.3, 0.12) puts setup_butt[6] at x 0.82 with texture
		// setup_butt6.
		return Enumerable.Range(0, count).Select(i => Gui(name + "[" + i + "]", x + i * step, y, w, h, false, name + i)).ToArray();
	}

	static AudioSource Sound (string name) {
		return (AudioSource)Add(new GameObject(name), typeof(AudioSource));
	}

	// Takes the object out of the running scene: a prefab gets no calls, only its clones do.
	static GameObject Prefab (GameObject go) {
		Scene.Remove(go);
		return go;
	}

	static void Splash () {
		var logo = Gui("logo", 0.5f, 0.5f, 0.5f, 0.5f, true, "logo");
		var s = (splash)Add(new GameObject("splash"), typeof(splash));
		s.ce = logo;
		// One-entry arrays from PRSettings, with Store 0 as Game.Reset sets PRSettings.Store.
		s.bundleID = new[] { PRSettings.bundleID };
		s.appName = new[] { PRSettings.appName };
		s.Store = 0;
	}

	// Car models, with their driver; the body carries the lightmapped material.
	static Car[] CarPrefabs () {
		// Two cars, each with a Rigidbody, a body Renderer, the Car, and a Controller that points
		// back at that Car; carbody is the car's own transform.
		return Enumerable.Range(0, 2).Select(i => {
			var go = Prefab(new GameObject("car" + i));
			Add(go, typeof(Rigidbody));
			((Renderer)Add(go, typeof(Renderer))).material = new Material("car body " + i);
			var car = (Car)Add(go, typeof(Car));
			car.carbody = go.transform;
			var ctrl = (Controller)Add(go, typeof(Controller));
			ctrl.Car = car;
			ctrl.replayDelta = new CarControl();
			return car;
		}).ToArray();
	}

	static void Menu () {
		var store = new GameObject("config");
		var cfg = (config)Add(store, typeof(config));
		// Eight store textures and eight links, one for each.
		cfg.store_menu = Texs("rate_store", 8);
		cfg.store_link = Enumerable.Range(0, 8).Select(i => "store link " + i).ToArray();
		cfg.buy_link = "buy link";
		cfg.rate_butt = Gui("rate", 0.9f, 0.1f, 0.1f, 0.1f, true, null);
		// Gui made no GUITexture for the null name, so one is added here with no texture, which
		// Show skips.
		Add(cfg.rate_butt.gameObject, typeof(GUITexture));
		cfg.trial_butt = Gui("trial", 0.5f, 0.1f, 0.3f, 0.1f, false, "trial");
		cfg.quit_butt = Gui("quit", 0.1f, 0.1f, 0.1f, 0.1f, true, "quit0");
		cfg.quit_texture = Texs("quit", 3);
		cfg.buy_frame = Gui("buy_frame", 0.5f, 0.5f, 0.5f, 0.5f, false, "buy_frame0");
		cfg.buy_texture = Texs("buy_frame", 2);

		var m = (menus)Add(new GameObject("menus"), typeof(menus));
		m.Config = cfg;
		m.Cars = CarPrefabs();
		m.car_drag = new GameObject("car_drag").transform;
		m.setup_speed = Texs("speed", 3);
		// Seven shown buttons stacked down from y 0.8 in steps of 0.1, so main_butt[6] sits at y
		// 0.2.
		m.main_butt = Enumerable.Range(0, 7).Select(i => Gui("main_butt[" + i + "]", 0.5f, 0.8f - i * 0.1f, 0.3f, 0.08f, true, "main" + i)).ToArray();
		m.challenge_butt = Row("challenge_butt", 7, 0.1f, 0.5f, 0.12f);
		m.options_buttA = Row("options_buttA", 6, 0.1f, 0.6f, 0.12f);
		m.options_buttB = Row("options_buttB", 3, 0.1f, 0.4f, 0.12f);
		m.challengeRoot_butt = Row("challengeRoot_butt", 4, 0.2f, 0.5f, 0.2f, 0.15f, 0.15f);
		m.setup_butt = Row("setup_butt", 7, 0.1f, 0.3f, 0.12f);
		// Setup buttons 3 and 4 also carry a GUIText, added straight to the object, so Gui's shown
		// flag doesn't touch it.
		foreach (int i in new[] { 3, 4 })
			Add(m.setup_butt[i].gameObject, typeof(GUIText));
		m.trial_butt = new[] { cfg.trial_butt };
		m.menu_sound = Sound("menu_sound");
		m.pos_sound = Sound("pos_sound");
		m.neg_sound = Sound("neg_sound");
		m.stamp_sound = Sound("stamp_sound");
		m.menu_music = Sound("menu_music");
	}

	// The track: its line as a mesh of two loops (the second 3 m inside the first), world x, y, z
	// stored as -x, z, y; start and trackside cameras; grid slots; surfaces; sounds.
	static TrackControl TrackPrefab () {
		var go = Prefab(new GameObject("track"));
		var track = (TrackControl)Add(go, typeof(TrackControl));
		// Point i on a ground circle of radius r: i = 0 is at (0, 0, r), and with 82 points, i =
		// 82 comes back to it.
		Func<int, float, Vector3> point = (i, r) => {
			float a = 2 * Mathf.PI * i / TrackPoints;
			return new Vector3(r * Mathf.Sin(a), 0, r * Mathf.Cos(a));
		};
		track.AI_mesh = new Mesh { name = "track line" };
		// 164 vertices: 0 to 81 at radius 130 and 82 to 163 at radius 127, with vertex i + 82 at
		// the same angle as vertex i; point 0, (0, 0, 130), is stored as (0, 130, 0).
		track.AI_mesh.vertices = Enumerable.Range(0, 2 * TrackPoints).Select(i => {
			Vector3 p = point(i % TrackPoints, i < TrackPoints ? TrackRadius : TrackRadius - 3);
			return new Vector3(-p.x, p.z, p.y);
		}).ToArray();
		Func<string, Vector3, TrackCamera> cam = (name, at) => {
			var c = new TrackCamera { trans = Prefab(new GameObject(name)).transform };
			c.trans.position = at;
			return c;
		};
		// Start camera 0 stands by point 80, 12 m outside the line and 3 m up; camera 1 stands at
		// the origin.
		track.StartCams = new[] { cam("start camera 0", point(TrackPoints - 2, TrackRadius + 12) + Vector3.up * 3), cam("start camera 1", Vector3.zero) };
		track.TrackCams = Enumerable.Range(0, 4).Select(i => {
			var c = cam("track camera " + i, point(10 + i * 20, TrackRadius + 20) + Vector3.up * 5);
			// The cameras stand beside points 10, 30, 50 and 70, 20 m outside the line and 5 m up,
			// each tagged with that point's index.
			c.AI_index = 10 + i * 20;
			c.radius = 60;
			c.crane = new Vector3(0, 2, 0);
			return c;
		}).ToArray();
		track.Grids = Enumerable.Range(0, 4).Select(i => {
			var t = Prefab(new GameObject("grid " + i)).transform;
			// Slots sit at points 76, 79, 82 and 85, 0.75 m up; the last two wrap round to points
			// 0 and 3.
			t.position = point(TrackPoints - 6 + 3 * i, TrackRadius) + Vector3.up * 0.75f;
			// Each slot faces the next point along, in the direction of rising index.
			t.rotation = Quaternion.LookRotation(point(TrackPoints - 5 + 3 * i, TrackRadius) - point(TrackPoints - 6 + 3 * i, TrackRadius));
			return t;
		}).ToArray();
		track.SkyBox = new Material("sky");
		track.Smallmap = Tex("map");
		track.MapScale = 1733;
		track.MapOffset = new Vector2(-1516, -217);
		track.Lightmap = Tex("lightmap");
		track.Pos2UV = new Vector4(1 / 400f, 1 / 400f, 0.5f, 0.5f);
		track.BGM = new AudioClip { name = "race music" };
		track.Env_sounds = new[] { Sound("waves") };
		// Index 0 is asphalt, 1 sand and 2 grass; Car.surf_i takes the index whose material object
		// is the collider's.
		track.Surf = new[] { "asphalt", "sand", "grass" }.Select(n => new SurfaceType { material = new PhysicMaterial { name = n } }).ToArray();
		return track;
	}

	static void Race () {
		var gc = (GameControl)Add(new GameObject("GameControl"), typeof(GameControl));
		gc.Cars = CarPrefabs();
		gc.Tracks = new[] { TrackPrefab() };
		var camera = new GameObject("Camera");
		// Game.Frame sends OnRenderImage only to behaviours on objects with a Camera, so
		// CameraControl gets it by sharing this object.
		Add(camera, typeof(Camera));
		gc.GameCamera = (CameraControl)Add(camera, typeof(CameraControl));
		// No texture name, so no GUITexture; the wheel's texture goes to RotateGUI instead.
		gc.GUI_steering = Gui("steering", 0.15f, 0.3f, 0.25f, 0.25f, false, null);
		((RotateGUI)Add(gc.GUI_steering.gameObject, typeof(RotateGUI))).texture = Tex("steering");

		gc.fadeTexture = Tex("fade");
		gc.ReadyTexture = Tex("ready");
		gc.GoTexture = Tex("go");
		gc.InfoTexture = new[] { Tex("wrong way") };
		gc.tex_type = Texs("race type", 2);
		// Reading guiTexture here needs the GUITexture that Gui makes for a non-null name.
		gc.GUI_type = Gui("GUI_type", 0.5f, 0.7f, 0.4f, 0.1f, false, "").guiTexture;
		gc.GUI_info = Gui("GUI_info", 0.5f, 0.6f, 0.4f, 0.2f, false, "ready").guiTexture;
		gc.GUI_logo = Gui("GUI_logo", 0.9f, 0.9f, 0.1f, 0.1f, false, "replay logo").guiTexture;
		gc.GUI_timeplate = Gui("GUI_timeplate", 0.15f, 0.92f, 0.3f, 0.1f, false, "time plate").guiTexture;
		gc.GUI_attackplate = Gui("GUI_attackplate", 0.15f, 0.92f, 0.3f, 0.1f, false, "attack plate").guiTexture;
		gc.GUI_map = Gui("GUI_map", 0.875f, 0.125f, 0.15f, 0.27f, false, "").guiTexture;
		gc.GUI_kmhtext = Gui("GUI_kmhtext", 0.6f, 0.08f, 0.08f, 0.05f, false, "km/h").guiTexture;
		gc.GUI_dot = Enumerable.Range(0, 4).Select(i => Gui("GUI_dot[" + i + "]", 0, 0, 0.01f, 0.02f, false, "dot" + i).guiTexture).ToArray();
		Func<string, float, float, GUIText> text = (name, x, y) => (GUIText)Gui(name, x, y, 0.1f, 0.05f, false, null, "").GetComponent(typeof(GUIText));
		gc.GUI_pos = text("GUI_pos", 0.9f, 0.95f);
		gc.GUI_laps = text("GUI_laps", 0.75f, 0.95f);
		gc.GUI_best = text("GUI_best", 0.1f, 0.85f);
		gc.GUI_last = text("GUI_last", 0.1f, 0.8f);
		gc.GUI_time = text("GUI_time", 0.1f, 0.95f);
		gc.GUI_target = text("GUI_target", 0.1f, 0.9f);
		gc.GUI_kmh = text("GUI_kmh", 0.5f, 0.08f);

		gc.ReadyGo = Sound("ReadyGo");
		gc.menu_sound = Sound("menu_sound");
		gc.BGM = Sound("BGM");

		// Made shown but taken out of the scene, so only their clones appear.
		gc.time_pref = Prefab(Gui("result time", 0, 0, 0.2f, 0.05f, true, null, "").gameObject).transform;
		gc.text_pref = Prefab(Gui("result label", 0, 0, 0.1f, 0.05f, true, "").gameObject).transform;
		// Five name textures, name0 to name3 and then target; pos_tex puts no position at index 0
		// and place1 to place4 after it, so index i is place i.
		gc.name_tex = Enumerable.Range(0, 5).Select(i => Tex(i < 4 ? "name" + i : "target")).ToArray();
		gc.pos_tex = Enumerable.Range(0, 5).Select(i => Tex(i == 0 ? "no position" : "place" + i)).ToArray();
		gc.result_text = Texs("result", 6);
		gc.result_butt = new[] {
			Gui("restart", 0.3f, 0.2f, 0.36f, 0.15f, false, "restart"),
			Gui("replay", 0.5f, 0.2f, 0.36f, 0.15f, false, "replay"),
			Gui("menu", 0.7f, 0.2f, 0.36f, 0.15f, false, "menu"),
			Gui("result frame", 0.5f, 0.55f, 0.6f, 0.4f, false, "result frame"),
			Gui("highlight", 0.5f, 0.616f, 0.55f, 0.07f, false, "highlight"),
			Gui("result title", 0.5f, 0.8f, 0.4f, 0.1f, false, "result title")
		};
		gc.pause_butt = new[] {
			Gui("resume", 0.5f, 0.6f, 0.36f, 0.15f, false, "resume"),
			Gui("pause restart", 0.5f, 0.45f, 0.36f, 0.15f, false, "restart"),
			Gui("pause menu", 0.5f, 0.3f, 0.36f, 0.15f, false, "menu")
		};
		// Control rows, all hidden; controls_b1 and controls_b2 share the same positions.
		gc.controls_tilt = Row("controls_tilt", 2, 0.75f, 0.15f, 0.15f, 0.12f, 0.2f);
		gc.controls_b1 = Row("controls_b1", 4, 0.1f, 0.15f, 0.15f, 0.12f, 0.2f);
		gc.controls_b2 = Row("controls_b2", 4, 0.1f, 0.15f, 0.15f, 0.12f, 0.2f);
		gc.controls_slider = Row("controls_slider", 4, 0.2f, 0.15f, 0.15f, 0.12f, 0.2f);
		gc.controls_wheel = Row("controls_wheel", 2, 0.75f, 0.15f, 0.15f, 0.12f, 0.2f);
		gc.controls_pause = Gui("pause", 0.5f, 0.95f, 0.06f, 0.08f, false, "pause");

		var sea = new GameObject("sea");
		((Renderer)Add(sea, typeof(Renderer))).material = new Material("sea");
		Add(sea, typeof(sea));
		var fall = new GameObject("waterfall");
		((Renderer)Add(fall, typeof(Renderer))).material = new Material("waterfall");
		Add(fall, typeof(waterfall));
	}
}
