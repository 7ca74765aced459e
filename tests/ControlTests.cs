using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlTests {
	// Runs frames until the next fixed step has run.
	static void Tick () {
		float t = Time.fixedTime;
		while (Time.fixedTime == t)
			Game.Frame();
	}

	// The running race's GameControl after Go, the player car then under ControlType `type`.
	static GameControl Race (int type) {
		var gc = World.Find<GameControl>();
		// The ControlType is changed only after eight seconds of play, so the race start itself
		// runs under the scene's own setting.
		Game.Run(8);
		gc.CarCtrl[0].ControlType = type;
		return gc;
	}

	/// <summary>
	/// Button transforms hold screen fractions: x 0.5 on a screen 1000 wide gives pixel 500. dx
	/// shifts the touch sideways by a fraction of the width.
	/// </summary>
	static Vector2 At (Transform butt, float dx = 0) {
		return new Vector2((butt.position.x + dx) * Screen.width, butt.position.y * Screen.height);
	}

	// Holds these touches for half a second; the player car's steer sign, throttle and handbrake then.
	static string Hold (Car car, params Vector2[] touches) {
		// The touches stay down for every frame of the half second and are cleared before
		// returning. A result such as "-1 1 False" means negative steer, full throttle and no
		// handbrake.
		Input.touches.AddRange(touches.Select(p => new Touch { position = p }));
		Game.Run(0.5f);
		Input.touches.Clear();
		return Math.Sign(car.steer) + " " + car.throttle + " " + car.handbrake;
	}

	static float[] Scales (Transform[] butts) {
		// Only the first three buttons are compared.
		return butts.Take(3).Select(b => b.localScale.x).ToArray();
	}

	/// <summary>
	/// Focused(1) gives {0.36, 0.396, 0.36}: only the focused button is scaled up.
	/// </summary>
	static float[] Focused (int i) {
		return new[] { 0, 1, 2 }.Select(j => j == i ? 0.396f : 0.36f).ToArray();
	}

	[Fact]
	public void PauseResume () {
		Game.Reset();
		// Binds the pause control before the scene loads, so the mode 4 case below can pause with
		// JoystickButton2.
		PlayerPrefs.SetInt("Control_pause", (int)KeyCode.JoystickButton2);
		Game.Load(2);
		var gc = Race(1);
		Game.Command("background");
		// Going to the background is expected to pause, giving state 10 with time stopped.
		Assert.Equal((10, 0f), (gc.GameState, Time.timeScale));
		Assert.True(gc.pause_butt.All(b => b.guiTexture.enabled));
		string time = gc.GUI_time.text;
		// A second of frames while paused must leave the race clock's text unchanged.
		Game.Run(1);
		Assert.Equal(time, gc.GUI_time.text);
		// A click at this point resumes to state 2 and hides the pause buttons.
		Game.Command("click 640 432");
		Assert.Equal((2, 1f), (gc.GameState, Time.timeScale));
		Assert.False(gc.pause_butt[0].guiTexture.enabled);
		// Pause inputs count for a player car under ControlType 0 only (here 1: none; Menu only in mode 6).
		Game.Command("foreground");
		Game.Command("key Escape");
		Assert.Equal(2, gc.GameState);
		Controller ctrl = gc.CarCtrl[0];
		ctrl.ControlType = 0;
		// Each pair pauses under its ControlMode and is undone by the same click, so the state is
		// back at 2 before the next pair.
		foreach (var (mode, command) in new[] { (0, "key Escape"), (0, "touch 640 684"), (4, "key JoystickButton2"), (6, "key Menu") }) {
			ctrl.ControlMode = mode;
			Game.Command(command);
			Assert.Equal(10, gc.GameState);
			Game.Command("click 640 432");
			Assert.Equal(2, gc.GameState);
		}
		ctrl.ControlMode = 0;
		// Menu under mode 0 is ignored, and the state stays 2.
		Game.Command("key Menu");
		Assert.Equal(2, gc.GameState);
		// Restart, then menu: each fades, then loads its scene.
		Game.Command("key Escape");
		// The click at 324 restarts; the 1.1 seconds cover the fade before level 2 loads again.
		Game.Command("click 640 324");
		Game.Run(1.1f);
		Assert.Equal(2, Application.loadedLevel);
		// The first argument is read before gc is reassigned, so the old GameControl is compared
		// with the new scene's one.
		Assert.NotSame(gc, gc = Race(0));
		Game.Command("key Escape");
		Game.Command("click 640 216");
		Game.Run(1.1f);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void GamepadNavigation () {
		World.Start(2);
		var gc = World.Find<GameControl>();
		// Sixty seconds without input are expected to end the race in state 3, where the result
		// buttons take focus.
		Game.Run(60);
		Assert.Equal(3, gc.GameState);
		Game.Command("gamepad");
		// Results: left and right, clamped; button 0 picks (restart).
		foreach (var (key, focus) in new[] { ("RightArrow", 2), ("LeftArrow", 1), ("LeftArrow", 0), ("LeftArrow", 0) }) {
			// A frame runs before each key, so no two keys are sent in the same frame.
			Game.Frame();
			Game.Command("key " + key);
			Assert.Equal(focus, gc.focus_index);
			Assert.Equal(Focused(focus), Scales(gc.result_butt));
		}
		Game.Frame();
		Game.Command("key JoystickButton0");
		// Button 0 with focus 0 restarts; after the fade, a new GameControl is in the scene.
		Game.Run(1.1f);
		Assert.NotSame(gc, gc = Race(1));
		// Pause: up and down, clamped; button 1 resumes.
		Game.Command("background");
		// On the pause buttons, DownArrow raises the index and stops at 2.
		foreach (var (key, focus) in new[] { ("DownArrow", 1), ("DownArrow", 2), ("DownArrow", 2), ("UpArrow", 1) }) {
			Game.Frame();
			Game.Command("key " + key);
			Assert.Equal(focus, gc.focus_index);
			Assert.Equal(Focused(focus), Scales(gc.pause_butt));
		}
		Game.Frame();
		Game.Command("key JoystickButton1");
		Assert.Equal(2, gc.GameState);
		// Replay of a recorded second: button 0 toggles the HUD.
		gc.CarCtrl[0].ControlType = 0;
		Game.Run(1);
		// Copying replay_i to total_i marks the second just recorded as the replay's length.
		// Rewinding replay_i to 0 lets ControlType 2 play it back.
		gc.total_i = gc.replay_i;
		gc.replay_i = 0;
		gc.CarCtrl[0].ControlType = 2;
		// The first press turns the HUD and lap text on, and the second turns them off again.
		foreach (bool on in new[] { true, false }) {
			Game.Frame();
			Game.Command("key JoystickButton0");
			Assert.Equal((on, on), (gc.CarCtrl[0].HUDenabled, gc.GUI_laps.enabled));
		}
	}

	[Fact]
	public void CardboardTrigger () {
		World.Start(2);
		var gc = Race(1);
		CameraControl cam = gc.GameCamera;
		Transform car = gc.CarCtrl[0].transform;
		var offsets = new[] { cam.InGameOffset, cam.ThirdOffset, cam.FPCamOffset };
		// Each trigger moves on one view: modes 1 and 2, then a track camera in replay, then mode
		// 0 and on to 1.
		foreach (var (mode, replay) in new[] { (1, false), (2, false), (0, true), (0, false), (1, false) }) {
			cam.InGameSet = cam.ThirdSet = cam.FPCamSet = true;
			Game.Command("trigger");
			Assert.Equal((mode, replay), (cam.CameraMode, cam.IsReplay));
			// In replay, the camera sits at the active track camera plus its crane offset;
			// otherwise it sits at the view's offset, turned into the car's axes.
			if (replay) {
				Assert.Same(gc.mytrack.TrackCams[gc.trackcam_i], cam.TrackCam);
				World.Near(cam.TrackCam.trans.position + cam.TrackCam.crane, cam.transform.position);
			} else
				World.Near(car.position + car.rotation * offsets[mode], cam.transform.position);
		}
	}

	[Fact]
	public void TrackCameras () {
		World.Start(2);
		var gc = Race(0);
		Controller ctrl = gc.CarCtrl[0];
		TrackCamera[] cams = gc.mytrack.TrackCams;
		// By path ranges from AI_index 10, 30, 50, 70; then by distance (radius 60), later ones winning.
		Action<int, int> check = (index, expected) => {
			ctrl.ResetCar(index);
			Tick();
			Assert.Equal(expected, gc.trackcam_i);
			Assert.Same(cams[expected], gc.GameCamera.TrackCam);
		};
		// Indices below 10 (9 and 0) and past 70 (81) all fall to camera 3.
		foreach (var (index, expected) in new[] { (9, 3), (10, 0), (29, 0), (30, 1), (69, 2), (70, 3), (81, 3), (0, 3) })
			check(index, expected);
		// With camera 0 starting at 0, index 10 still gives camera 0, and 60 lies in camera 2's
		// range.
		cams[0].AI_index = 0;
		check(10, 0);
		check(50, 2);
		check(60, 2);
		// Radii of 1000 put index 60 in reach of cameras 1 and 3; the later one, 3, wins.
		cams[1].radius = cams[3].radius = 1000;
		check(60, 3);
		// Views: a view not yet set jumps to its offset in the car's axes, a set one follows.
		CameraControl cam = gc.GameCamera;
		Transform car = ctrl.transform;
		cam.CameraMode = 1;
		cam.ThirdSet = false;
		Game.Frame();
		World.Near(car.position + car.rotation * cam.ThirdOffset, cam.transform.position);
		Vector3 before = cam.transform.position;
		ctrl.ResetCar(20);
		Game.Frame();
		// A set view moves only the follow fraction of the way each frame; with follow 0.1 it
		// covers a tenth of the gap.
		World.Near(Vector3.Lerp(before, car.position + car.rotation * cam.ThirdOffset, cam.follow), cam.transform.position);
	}

	[Fact]
	public void Replay () {
		World.Start(2);
		var gc = Race(0);
		Controller ctrl = gc.CarCtrl[0];
		ctrl.ControlAuto = 1;
		// A tilt of 0.4 is held for 40 fixed steps, and each step's steer is kept to compare with
		// the playback.
		Input.acceleration = new Vector3(0.4f, 0, 0);
		var steers = new List<float>();
		for (int i = 0; i < 40; i++) {
			Tick();
			steers.Add(ctrl.Car.steer);
		}
		// Under ControlType 1 no records are added, so a further second leaves replay_i at 40.
		ctrl.ControlType = 1;
		Game.Run(1);
		Assert.Equal(40, gc.replay_i);
		gc.total_i = gc.replay_i;
		gc.SaveReplay();
		PlayerPrefs.SetInt("Replay", 1);
		gc.LoadReplay();
		GameObject track = gc.mytrack.gameObject, car = ctrl.gameObject;
		// ResetReplay is expected to rebuild the track and the car as new objects, removing the
		// old ones from the scene.
		gc.ResetReplay();
		Assert.False(Scene.Contains(track) || Scene.Contains(car));
		Assert.NotSame(track, gc.mytrack.gameObject);
		ctrl = gc.CarCtrl[0];
		Assert.NotSame(car, ctrl.gameObject);
		Assert.Equal((2, 1), (ctrl.ControlType, gc.GameState));
		// The first ten played steps must reproduce the recorded steer, at full throttle.
		for (int i = 0; i < 10; i++) {
			Tick();
			Assert.Equal((steers[i], 1f), (ctrl.Car.steer, ctrl.Car.throttle));
		}
		foreach (bool on in new[] { true, false }) {
			// A touch held for two steps and then released toggles the HUD, just as button 0 does
			// under gamepad navigation.
			Input.touches.Add(new Touch { position = new Vector2(100, 100) });
			Tick();
			Tick();
			Input.touches.Clear();
			Tick();
			Assert.Equal((on, on), (ctrl.HUDenabled, gc.GUI_laps.enabled));
		}
		// Past the 40 records read from the file, the computer driver takes the car over.
		Game.Run(1);
		Assert.Equal((1, 40), (ctrl.ControlType, gc.replay_i));
	}

	[Fact]
	public void ReplayFile () {
		World.Start(2);
		var gc = Race(0);
		string file = Application.persistentDataPath + "/Replay.dat";
		// Steering, the handbrake held and a reset touch (top right) in the records.
		Input.acceleration = new Vector3(0.5f, 0, 0);
		Input.touches.Add(new Touch { position = At(gc.controls_tilt[1]) });
		Input.touches.Add(new Touch { position = new Vector2(1200, 700) });
		Game.Run(1);
		Input.touches.Clear();
		gc.total_i = gc.replay_i;
		gc.SaveReplay();
		// A shorter replay over it, with its own set-up.
		gc.total_i = 10;
		gc.game_type = 1;
		gc.track_id = 3;
		gc.GameLaps = 5;
		gc.CarCount = 2;
		gc.CarChoose = new[] { 1, 0, 0, 0 };
		gc.car_speed = new[] { 0.7f, 0.9f, 0, 0 };
		gc.car_grid = new[] { -2, -5, 0, 0 };
		gc.attack_time = 42.5f;
		gc.SaveReplay();
		byte[] saved = File.ReadAllBytes(file);
		gc.game_type = 0;
		gc.CarCount = 1;
		// Other inputs over the records in memory, another set-up.
		gc.replay_i = 0;
		Input.acceleration = new Vector3(-0.5f, 0, 0);
		Game.Run(0.5f);
		gc.track_id = gc.GameLaps = gc.total_i = 0;
		gc.attack_time = 0;
		gc.CarChoose = new int[4];
		gc.car_speed = new float[4];
		gc.car_grid = new int[4];
		gc.LoadReplay();
		Assert.Equal((1, 3, 5, 2, 42.5f, 10), (gc.game_type, gc.track_id, gc.GameLaps, gc.CarCount, gc.attack_time, gc.total_i));
		Assert.Equal(new[] { 1, 0, 0, 0 }, gc.CarChoose);
		Assert.Equal(new[] { 0.7f, 0.9f, 0, 0 }, gc.car_speed);
		Assert.Equal(new[] { -2, -5, 0, 0 }, gc.car_grid);
		// Identical bytes after the load show that it restored the records as well as the set-up.
		gc.SaveReplay();
		Assert.Equal(saved, File.ReadAllBytes(file));
	}

	[Fact]
	public void PlayerInputModes () {
		Game.Reset();
		// Key bindings and tilt sensitivity are set before the scene loads, so the controller
		// picks them up.
		foreach (var (key, code) in new[] { ("Control_acc", -4), ("Control_brake", 331), ("Control_steerL", 276), ("Control_steerR", 275), ("Control_camera", 333) })
			PlayerPrefs.SetInt(key, code);
		PlayerPrefs.SetFloat("Control_tiltSen", 0.5f);
		Game.Load(2);
		var gc = Race(0);
		Controller ctrl = gc.CarCtrl[0];
		Car car = ctrl.Car;
		// Tilt, then the touch buttons of modes 1, 2 and 3.
		Input.acceleration = new Vector3(0.5f, 0, 0);
		// Tilt 0.5 alone steers positive with no throttle; controls_tilt[0] adds throttle and
		// controls_tilt[1] the handbrake.
		Assert.Equal("1 0 False", Hold(car));
		Assert.Equal("1 1 False", Hold(car, At(gc.controls_tilt[0])));
		Assert.Equal("1 0 True", Hold(car, At(gc.controls_tilt[1])));
		Input.acceleration = Vector3.zero;
		ctrl.ControlMode = 1;
		// A steering button alone gives throttle in mode 1 but not in mode 2.
		Assert.Equal("-1 1 False", Hold(car, At(gc.controls_b1[2])));
		Assert.Equal("1 1 True", Hold(car, At(gc.controls_b1[3]), At(gc.controls_b1[0])));
		ctrl.ControlMode = 2;
		Assert.Equal("-1 0 False", Hold(car, At(gc.controls_b2[2])));
		Assert.Equal("1 1 True", Hold(car, At(gc.controls_b2[3]), At(gc.controls_b2[0]), At(gc.controls_b2[1])));
		ctrl.ControlMode = 3;
		// A touch 0.05 widths left of controls_slider[2] steers negative; afterwards
		// controls_slider[3] must lie left of x 0.2.
		Assert.Equal("-1 1 False", Hold(car, At(gc.controls_slider[2], -0.05f), At(gc.controls_slider[0])));
		Assert.True(gc.controls_slider[3].position.x < 0.2f);
		Assert.Equal("1 0 True", Hold(car, At(gc.controls_slider[2], 0.05f), At(gc.controls_slider[1])));
		// Gamepad: throttle on Vertical above its rest value, which GetInit reads.
		ctrl.ControlMode = 4;
		Input.axes["Vertical"] = 0.5f;
		// After GetInit reads a Vertical rest of 0.5, the later value of 0.9 counts as throttle.
		ctrl.GetInit();
		Input.keys.Add(KeyCode.LeftArrow);
		Assert.Equal("-1 0 False", Hold(car));
		Input.keys.Clear();
		Input.keys.UnionWith(new[] { KeyCode.RightArrow, KeyCode.JoystickButton1, KeyCode.JoystickButton3 });
		Input.axes["Vertical"] = 0.9f;
		Assert.Equal("1 1 True", Hold(car));
		// The held buttons also moved the camera to mode 1.
		Assert.Equal(1, gc.GameCamera.CameraMode);
		Input.keys.Clear();
		Input.axes.Clear();
		// Amazon
		ctrl.ControlMode = 6;
		Input.axes["Horizontal"] = -1;
		Input.axes["Axis13"] = 0.5f;
		// Horizontal -1 steers negative and Axis13 at 0.5 gives the handbrake; with the axes
		// cleared, JoystickButton0 gives throttle.
		Assert.Equal("-1 0 True", Hold(car));
		Input.axes.Clear();
		Input.keys.Add(KeyCode.JoystickButton0);
		Assert.Equal("-1 1 False", Hold(car));
		// Xperia
		Input.keys.Add(KeyCode.RightArrow);
		// Twenty calls with RightArrow held are expected to reach a steer of exactly 30.
		for (int i = 0; i < 20; i++)
			ctrl.XperiaControl();
		Assert.Equal((30f, 1f), (car.steer, car.throttle));
		Input.keys.Clear();
		// Wheel: a touch off the wheel's centre (RotateGUI draws it 0.3 of the height from the top)
		// toward the car's right, the throttle pedal held.
		Vector3 right = car.transform.right;
		Vector2 wheel = new Vector2(gc.GUI_steering.position.x * Screen.width, (1 - gc.GUI_steering.position.y) * Screen.height);
		// The touch lies 50 pixels from the wheel's centre along the car's right axis, mapped to
		// screen x and y; after ten calls, the steer rounds to 30.
		Input.touches.Add(new Touch { position = wheel + 50 * new Vector2(right.x, right.z) });
		Input.touches.Add(new Touch { position = At(gc.controls_wheel[0]) });
		for (int i = 0; i < 10; i++)
			ctrl.WheelControl();
		Input.touches.Clear();
		Assert.Equal((30f, 1f), ((float)Math.Round(car.steer), car.throttle));
		// Windows: keyboard in tilt mode, the mouse on the wheel.
		Application.platform = RuntimePlatform.WindowsPlayer;
		ctrl.ControlMode = 0;
		Input.axes["Horizontal"] = -1;
		Input.axes["Vertical"] = 1;
		Assert.Equal("-1 1 False", Hold(car));
		Input.axes["Vertical"] = -0.5f;
		Assert.Equal("-1 0 True", Hold(car));
		// The mouse on the wheel's other side, with Fire1 held, steers negative and sets the
		// handbrake.
		Input.mousePosition = wheel - 50 * new Vector2(right.x, right.z);
		Input.buttons.Add("Fire1");
		ctrl.WheelControl();
		Assert.True(car.steer < 0 && car.handbrake);
		// Top left cycles the camera, top right puts the car back on the line.
		Application.platform = RuntimePlatform.Android;
		Input.axes.Clear();
		Hold(car, new Vector2(100, 700));
		// The touch at top left moves the camera from mode 1 to 2.
		Assert.Equal(2, gc.GameCamera.CameraMode);
		ctrl.ControlAuto = 1;
		Game.Run(1);
		Input.touches.Add(new Touch { position = new Vector2(1200, 700) });
		Tick();
		Input.touches.Clear();
		// The reset touch is expected to start the fade, with fadeAlpha above 1, and to stop the
		// car.
		Assert.True(car.reset && gc.fadeAlpha > 1);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
	}

	[Fact]
	public void GamepadBindings () {
		World.Start(2);
		Controller ctrl = World.Find<GameControl>().CarCtrl[0];
		string[] axes = { "Horizontal", "Vertical", "Axis3", "Axis4", "Axis5", "Axis6", "Axis7" };
		// Rests of each axis; Axis7's, under 0.25, counts as 0.
		float[] rests = { -0.5f, 0.3f, 0.4f, 0.6f, 0.8f, -0.3f, 0.2f };
		for (int k = 0; k < 7; k++)
			Input.axes[axes[k]] = rests[k];
		// GetInit takes each axis's current value as that axis's rest.
		ctrl.GetInit();
		rests[6] = 0;
		// Codes -30 to 0 are polled; with every axis at rest, none reads as pressed.
		Func<int[]> pressed = () => Enumerable.Range(-30, 31).Where(ctrl.GetGamepadControl).ToArray();
		Assert.Empty(pressed());
		for (int k = 0; k < 7; k++) {
			float was = Input.axes[axes[k]];
			Input.axes[axes[k]] = rests[k] + 0.3f;
			// 0.3 above rest gives -2k-2 and 0.3 below gives -2k-1. Horizontal (k 0) gives -2 and
			// -1, and Axis7 (k 6) gives -14 and -13, measured from 0.
			Assert.Equal(new[] { -2 * k - 2 }, pressed());
			Input.axes[axes[k]] = rests[k] - 0.3f;
			Assert.Equal(new[] { -2 * k - 1 }, pressed());
			Input.axes[axes[k]] = was;
		}
		// Axis12 and Axis13 were not set before GetInit: 0.2 reads as not pressed, while 0.3 gives
		// -26 and -24.
		Input.axes["Axis12"] = Input.axes["Axis13"] = 0.2f;
		Assert.Empty(pressed());
		Input.axes["Axis12"] = Input.axes["Axis13"] = 0.3f;
		Assert.Equal(new[] { -26, -24 }, pressed());
		Input.keys.Add(KeyCode.JoystickButton2);
		// With only JoystickButton2 held, code 332 reads as pressed and 333 does not.
		Assert.True(ctrl.GetGamepadControl(332));
		Assert.False(ctrl.GetGamepadControl(333));
	}
}
