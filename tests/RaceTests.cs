using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The race (scene 2): set-up and intro, the computer driver, laps, HUD, positions, results, traffic.
/// </summary>
public class RaceTests {
	// The race after `seconds` of game time (Go at 7 s).
	static GameControl Race (float seconds) {
		World.Start(2);
		Game.Run(seconds);
		return World.Find<GameControl>();
	}

	// Runs frames until `done`, for two minutes of game time at most.
	static void Until (Func<bool> done) {
		for (int i = 0; i < 7200 && !done(); i++)
			Game.Frame();
		Assert.True(done());
	}

	// Point i of the track's line 0.
	static Vector3 Point (int i) {
		float a = 2 * Mathf.PI * i / Scenes.TrackPoints;
		return new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)) * Scenes.TrackRadius;
	}

	static string Text (Transform t) {
		return ((GUIText)t.GetComponent(typeof(GUIText))).text;
	}

	// Gives the race the player's car and new ones by CreateCar (model, track index).
	static void Cars (GameControl gc, params (int model, int index)[] more) {
		int n = more.Length + 1;
		FieldInfo f = typeof(GameControl).GetField("mycar", BindingFlags.NonPublic | BindingFlags.Instance);
		var mycar = (Car[])f.GetValue(gc);
		Array.Resize(ref mycar, n);
		f.SetValue(gc, mycar);
		Array.Resize(ref gc.CarCtrl, n);
		gc.CarPos = new int[n];
		gc.PosCar = new int[n];
		gc.CarCount = n;
		for (int i = 1; i < n; i++)
			gc.CreateCar(i, more[i - 1].model, more[i - 1].index);
	}

	// Finishes the race at once: on its last lap at 8 s, after `set`.
	static GameControl Finish (Action<GameControl> set) {
		var gc = Race(8);
		set(gc);
		gc.CarCtrl[0].laps = 1;
		Until(() => gc.GameState == 3);
		return gc;
	}

	// Clicks result button b: the fade, then the scene is replaced.
	static void Click (GameControl gc, int b) {
		Vector3 p = gc.result_butt[b].position;
		Game.Command("click " + Mathf.RoundToInt(p.x * 1280) + " " + Mathf.RoundToInt(p.y * 720));
		Game.Run(0.5f);
		Assert.Same(gc, World.Find<GameControl>());
		Assert.Contains(GUI.draws, d => d.texture == gc.fadeTexture && d.color.a > 0.3f && d.color.a < 0.7f);
		Until(() => World.Find<GameControl>() != gc);
	}

	[Fact]
	public void RaceSetupAndIntro () {
		World.Start(2);
		var gc = World.Find<GameControl>();
		var c = gc.CarCtrl[0];
		// Grid slot -6: 6 points before the line, facing along it, on lap -1.
		int slot = Scenes.TrackPoints - 6;
		Assert.True(Scene.Contains(gc.mytrack.gameObject));
		World.Near(Point(slot) + Vector3.up * 0.75f, c.transform.position);
		World.Near((Point(slot + 1) - Point(slot)).normalized, c.transform.forward);
		Assert.Equal((slot, -1), (c.AI_index, c.laps));
		Material m = c.Car.carbody.renderer.material;
		Assert.Same(gc.mytrack.Lightmap, m.textures["_lightmap"]);
		Assert.Equal(gc.mytrack.Pos2UV, m.vectors["_pos2uv"]);
		Game.Frame();
		CameraControl cam = gc.GameCamera;
		Assert.True(cam.IsStart);
		Assert.Same(gc.mytrack.StartCams[0], cam.TrackCam);
		Assert.False(gc.GUI_type.enabled);
		Game.Run(4.1f);
		Transform car = c.transform;
		Assert.Same(gc.mytrack.StartCams[1], cam.TrackCam);
		World.Near(car.position + 5 * car.forward - 3 * car.right + 2 * Vector3.up, cam.transform.position);
		Assert.True(gc.GUI_type.enabled);
		Assert.Equal(0, gc.GameState);
		Assert.False(gc.ReadyGo.isPlaying);
		Game.Run(2);
		Assert.Equal(1, gc.GameState);
		Assert.True(gc.ReadyGo.isPlaying);
		Assert.False(cam.IsStart || gc.GUI_type.enabled);
		Assert.True(gc.GUI_laps.enabled && gc.GUI_time.enabled && gc.GUI_kmh.enabled && gc.GUI_attackplate.enabled && gc.GUI_dot[0].enabled);
		Assert.Equal(0, c.GameState);
		Game.Run(1);
		Assert.Equal((2, 2), (gc.GameState, c.GameState));
		Assert.Same(gc.GoTexture, gc.GUI_info.texture);
		Assert.True(gc.GUI_info.enabled);
	}

	[Fact]
	public void ComputerDriver () {
		var gc = Race(7);
		var c = gc.CarCtrl[0];
		Car car = c.Car;
		// A lap from the grid: never far from the line.
		float off = 0;
		for (int i = 0; i < 24 * 60; i++) {
			Game.Frame();
			Vector3 p = c.transform.position;
			off = Mathf.Max(off, Mathf.Abs(new Vector2(p.x, p.z).magnitude - Scenes.TrackRadius));
		}
		Assert.True(off < 12, "off the line by " + off);
		Assert.True(c.laps == 0 && c.AI_index > 60);
		// Eases off only with the car ahead 1 or 2 points on.
		foreach (var (ahead, throttle) in new[] { (0, 1f), (1, 0.7f), (2, 0.7f), (3, 1f) }) {
			c.index_ahead = ahead;
			c.AI_Control();
			Assert.Equal(throttle, car.throttle);
		}
		// Handbrake in a sharp turn above 0.7 TopSpeed only.
		Assert.False(car.handbrake);
		car.steer = 100;
		c.AI_Control();
		Assert.True(car.handbrake);
		car.steer = 100;
		c.rigidbody.velocity = c.transform.forward * 0.65f * car.TopSpeed;
		c.AI_Control();
		Assert.False(car.handbrake);
		// Stuck off the line: put back on it after 5 s.
		car.Acceleration = 0;
		c.rigidbody.velocity = Vector3.zero;
		c.transform.position += 20 * c.transform.right;
		Vector3 stuck = c.transform.position;
		Game.Run(4.8f);
		World.Near(stuck, c.transform.position);
		Game.Run(0.4f);
		World.Near(Point(c.AI_index) + Vector3.up * 0.75f, c.transform.position);
		Assert.Equal(Vector3.zero, c.rigidbody.velocity);
	}

	[Fact]
	public void LapsAndTimes () {
		var gc = Race(12);
		var c = gc.CarCtrl[0];
		// Over the line from the grid: lap 0, no time yet.
		Assert.Equal(0, c.laps);
		Assert.Equal((0f, 0f), (c.BestTime, c.LastTime));
		float start = c.LapStartTime;
		Assert.InRange(start, 7, 12);
		Until(() => c.laps == 1);
		float lap = c.LapStartTime - start;
		Assert.InRange(c.LastTime, lap - 0.034f, lap);
		Assert.Equal(c.LastTime, c.BestTime);
		Assert.InRange(c.LastTime, 15, 30);
		// The best stays when the last lap is slower.
		c.BestTime = 20;
		Until(() => gc.GameState == 3);
		Assert.Equal((2, 3), (c.laps, c.GameState));
		Assert.True(c.LastTime > 20);
		Assert.Equal(20, c.BestTime);
		float total = c.LapStartTime - gc.GameStartTime;
		Assert.InRange(c.TotalTime, total - 0.034f, total);
	}

	// Backing over the line takes the lap off and voids its time; laps stop at -1.
	[Fact]
	public void BackOverTheLine () {
		var gc = Race(12);
		var c = gc.CarCtrl[0];
		int last = Scenes.TrackPoints - 1;
		Assert.True(c.laps == 0 && c.lap_valid);
		c.AI_index = 0;
		c.transform.position = Point(last) + Vector3.up * 0.75f;
		Game.Run(2 * Game.FrameTime);
		Assert.Equal((last, -1, false), (c.AI_index, c.laps, c.lap_valid));
		Until(() => c.laps == 0);
		Assert.True(c.lap_valid);
		Assert.Equal(0, c.LastTime);
		c.laps = -1;
		c.AI_index = 0;
		c.transform.position = Point(last) + Vector3.up * 0.75f;
		Game.Run(2 * Game.FrameTime);
		Assert.Equal((last, -1), (c.AI_index, c.laps));
	}

	// One wrap each way: -count..2*count-1 onto 0..count-1, in GameControl and in Controller.
	[Fact]
	public void CircleIndex () {
		var gc = Race(0);
		foreach (Func<int, int, int> wrap in new Func<int, int, int>[] { gc.CircleIndex, gc.CarCtrl[0].CircleIndex })
			foreach (var (index, wrapped) in new[] { (-82, 0), (-1, 81), (0, 0), (81, 81), (82, 0), (163, 81) })
				Assert.Equal(wrapped, wrap(index, 82));
	}

	[Fact]
	public void RaceHud () {
		var gc = Race(17);
		var c = gc.CarCtrl[0];
		Assert.Matches(@"^00:09\.\d\d$", gc.GUI_time.text);
		Assert.Equal(("1/2", "1/1"), (gc.GUI_laps.text, gc.GUI_pos.text));
		Assert.Equal(Mathf.RoundToInt(c.rigidbody.velocity.magnitude * 3.6f), c.Car.kmh);
		Assert.Equal(c.Car.kmh.ToString(), gc.GUI_kmh.text);
		Assert.True(c.Car.kmh > 100);
		Assert.Equal("", gc.GUI_best.text);
		Vector3 p = c.transform.position, dot = gc.GUI_dot[0].transform.localPosition;
		TrackControl t = gc.mytrack;
		Assert.InRange(dot.x - (p.x - t.MapOffset.x) / t.MapScale, -0.001f, 0.001f);
		Assert.InRange(dot.y - (p.z - t.MapOffset.y) / t.MapScale, -0.001f, 0.001f);
		// Facing backward: the wrong-way sign (checked for a car the player drives).
		Assert.False(gc.GUI_info.enabled);
		c.ControlType = 0;
		c.transform.rotation = Quaternion.LookRotation(-c.transform.forward);
		Game.Run(0.1f);
		Assert.True(gc.GUI_info.enabled);
		Assert.Same(gc.InfoTexture[0], gc.GUI_info.texture);
		c.ControlType = 1;
		c.transform.rotation = Quaternion.LookRotation(-c.transform.forward);
		Until(() => c.laps == 1);
		Game.Run(0.1f);
		Assert.Equal("2/2", gc.GUI_laps.text);
		Assert.StartsWith("00:", gc.GUI_best.text);
		Assert.Equal(gc.DisplayTime(c.BestTime), gc.GUI_best.text);
		Assert.Equal(gc.DisplayTime(c.LastTime), gc.GUI_last.text);
	}

	[Fact]
	public void Positions () {
		var gc = Race(8);
		var c = gc.CarCtrl[0];
		Assert.Equal(-1, c.laps);
		// A car 10 points ahead, over the line (lap 0).
		Cars(gc, (1, c.AI_index + 10 - Scenes.TrackPoints));
		var c1 = gc.CarCtrl[1];
		Game.Run(0.1f);
		Assert.Equal(new[] { 1, 0 }, gc.PosCar);
		Assert.Equal(new[] { 2, 1 }, gc.CarPos);
		Assert.Equal("2/2", gc.GUI_pos.text);
		// Ahead and behind by position, wrapping round the order and the track.
		Assert.Equal((10, 0, 72, 0), (c.index_ahead, c.car_ahead, c.index_behind, c.car_behind));
		Assert.Equal((72, 1, 10, 1), (c1.index_ahead, c1.car_ahead, c1.index_behind, c1.car_behind));
	}

	// Finished cars first, by total time; the others by mileage; CarPos is PosCar's inverse, from 1.
	[Fact]
	public void SortPosition () {
		World.Start(2);
		var gc = World.Find<GameControl>();
		Cars(gc, (0, 10), (1, 20), (0, 30));
		var cc = gc.CarCtrl;
		(cc[0].GameState, cc[0].mileage, cc[0].TotalTime) = (2, 900, 1);
		(cc[1].GameState, cc[1].mileage, cc[1].TotalTime) = (3, 2000, 60);
		(cc[2].GameState, cc[2].mileage, cc[2].TotalTime) = (0, 500, 0);
		(cc[3].GameState, cc[3].mileage, cc[3].TotalTime) = (3, 100, 50);
		gc.SortPosition();
		Assert.Equal(new[] { 3, 1, 0, 2 }, gc.PosCar);
		Assert.Equal(new[] { 3, 2, 4, 1 }, gc.CarPos);
	}

	[Fact]
	public void SpeedAttackTraffic () {
		var gc = Race(8);
		var c = gc.CarCtrl[0];
		Cars(gc, (0, c.AI_index - 20));
		Controller old = gc.CarCtrl[1];
		int at = gc.CircleIndex(c.AI_index + 60, Scenes.TrackPoints);
		Until(() => gc.CarCtrl[1] != old);
		Assert.False(Scene.Contains(old.gameObject));
		Controller now = gc.CarCtrl[1];
		Assert.Equal("car1(Clone)", now.gameObject.name);
		Assert.Equal((at, 2), (now.AI_index, now.GameState));
		World.Near(Point(at) + Vector3.up * 0.75f, now.transform.position);
	}

	[Fact]
	public void Results () {
		// In time, on the next challenge level: passed and progress; then the menu.
		var gc = Finish(g => g.ChallengeLevel = 0);
		var c = gc.CarCtrl[0];
		Transform[] r = gc.result_butt;
		Assert.True(World.Tex(r[0]).enabled && World.Tex(r[2]).enabled && !gc.GUI_laps.enabled);
		Assert.Same(gc.result_text[5], World.Tex(r[5]).texture);
		Assert.Same(gc.name_tex[0], World.Tex(gc.result_name[0]).texture);
		Assert.Same(gc.name_tex[4], World.Tex(gc.result_name[1]).texture);
		Assert.Equal(gc.DisplayTime(c.BestTime) + "  " + gc.DisplayTime(c.TotalTime), Text(gc.result_time[0]));
		Assert.Equal("$$:$$.$$  01:40.00", Text(gc.result_time[1]));
		Assert.True(gc.IsPassed);
		Assert.Equal((1, 1), (gc.ChallengePassed[0], PlayerPrefs.GetInt("IsPassed")));
		Click(gc, 2);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal((1, 2), (PlayerPrefs.GetInt("ChallengePassed"), PlayerPrefs.GetInt("awake_id")));
		// Out of time: failed, no progress; then restart.
		gc = Finish(g => (g.attack_time, g.ChallengeLevel) = (1, 0));
		PlayerPrefs.SetInt("Replay", 1);
		r = gc.result_butt;
		Assert.Same(gc.result_text[0], World.Tex(r[5]).texture);
		Assert.Same(gc.name_tex[4], World.Tex(gc.result_name[0]).texture);
		Assert.Equal("$$:$$.$$  00:01.00", Text(gc.result_time[0]));
		Assert.Equal(0.536f, r[4].position.y);
		Assert.False(gc.IsPassed);
		Assert.Equal(0, gc.ChallengePassed[0]);
		Click(gc, 0);
		Assert.Equal((2, 0, 0), (Application.loadedLevel, PlayerPrefs.GetInt("Replay"), PlayerPrefs.GetInt("ChallengePassed")));
		// A circuit race won, on a level other than the next: first place, no progress; then the replay, saved.
		gc = Finish(g => (g.game_type, g.ChallengeLevel) = (1, 3));
		c = gc.CarCtrl[0];
		Assert.Same(gc.result_text[5], World.Tex(gc.result_butt[5]).texture);
		Assert.False(gc.IsPassed);
		Assert.Equal(0, gc.ChallengePassed[0]);
		Assert.Same(gc.pos_tex[1], World.Tex(gc.result_pos[0]).texture);
		Assert.Same(gc.name_tex[0], World.Tex(gc.result_name[0]).texture);
		Assert.Equal(gc.DisplayTime(c.BestTime) + "  " + gc.DisplayTime(c.TotalTime), Text(gc.result_time[0]));
		string file = Application.persistentDataPath + "/Replay.dat";
		File.Delete(file);
		Click(gc, 1);
		Assert.Equal((2, 1), (Application.loadedLevel, PlayerPrefs.GetInt("Replay")));
		Assert.True(File.Exists(file));
	}
}
