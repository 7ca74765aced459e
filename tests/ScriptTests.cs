/*
 * Drives single scripts of the race and splash scenes from a fresh World.Start. Each test sets
 * inputs directly, such as PlayerPrefs, transforms and component fields. It then calls the method
 * or runs one frame and checks the state or draws that result.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScriptTests {
	[Fact]
	public void GetLevelAndLoadOptions () {
		World.Start(2);
		var gc = World.Find<GameControl>();
		// Only car 1's entries are set, so car 0's come back as zeros.
		PlayerPrefs.SetInt("Game Type", 1);
		PlayerPrefs.SetInt("Game Laps", 3);
		PlayerPrefs.SetInt("Car Count", 2);
		PlayerPrefs.SetInt("Car ID1", 1);
		PlayerPrefs.SetFloat("Car Speed1", 0.7f);
		PlayerPrefs.SetInt("Car Grid1", -3);
		PlayerPrefs.SetFloat("Attack Time", 80.5f);
		gc.GetLevel();
		Assert.Equal((1, 0, 3, 2, 80.5f), (gc.game_type, gc.track_id, gc.GameLaps, gc.CarCount, gc.attack_time));
		Assert.Equal((0, 1), (gc.CarChoose[0], gc.CarChoose[1]));
		Assert.Equal((0f, 0.7f), (gc.car_speed[0], gc.car_speed[1]));
		Assert.Equal((0, -3), (gc.car_grid[0], gc.car_grid[1]));
		PlayerPrefs.SetInt("Control Mode", 2);
		PlayerPrefs.SetFloat("volume_music", 0.4f);
		PlayerPrefs.SetInt("screenshot", 1);
		gc.LoadOptions();
		Assert.Equal((2, 0.4f, 1), (gc.ControlMode, gc.volume_music, gc.screenshot));
		// These two keys were never set, so their defaults are expected.
		Assert.Equal((1, 0.9f), (gc.ControlHide, gc.volume_sfx));
	}

	[Fact]
	public void RotateGUI () {
		World.Start(2);
		var g = World.Named("steering").transform;
		var r = (RotateGUI)g.GetComponent(typeof(RotateGUI));
		r.Show = true;
		// x is 0.15 × 1280 = 192 and y is 0.3 × 720 = 216 in pixels, the centre checked below.
		g.localPosition = new Vector3(0.15f, 0.3f, 30);
		Game.Frame();
		GUIDraw d = GUI.draws.Single(x => x.texture == r.texture);
		Vector3 c = new Vector3(192, 216, 0);
		World.Near(c, d.rect.center);
		World.Near(new Vector2(320, 320), new Vector2(d.rect.width, d.rect.height));
		World.Near(c, d.matrix.MultiplyPoint(c));
		// A point 100 px right of the centre lands at (86.6, 50), which is a 30 degree turn about
		// the centre.
		World.Near(c + new Vector3(86.6f, 50, 0), d.matrix.MultiplyPoint(c + new Vector3(100, 0, 0)));
		r.Show = false;
		Game.Frame();
		Assert.DoesNotContain(GUI.draws, x => x.texture == r.texture);
	}

	// About 45 ticks of 0.033 at speed 1 and 2 wrap past 1.
	[Fact]
	public void SeaAndWaterfall () {
		World.Start(2);
		Material sea = World.Find<sea>().renderer.material, fall = World.Find<waterfall>().renderer.material;
		World.Find<sea>().scrollSpeed2 = 2;
		Game.Run(1.5f);
		float y = Mathf.RoundToInt(Time.fixedTime * 30) * 0.033f;
		Assert.True(y > 1.4f);
		// The offsets wrap by % 1. For example, 45 ticks give 1.485 → 0.485, and the detail at
		// speed 2 gives 2.97 → 0.97.
		World.Near(new Vector2(0, y % 1), sea.mainTextureOffset);
		World.Near(new Vector2(0, 2 * y % 1), sea.offsets["_Detail"]);
		World.Near(new Vector2(0, y % 1), fall.mainTextureOffset);
	}

	[Fact]
	public void Invert () {
		World.Start(2);
		var inv = (Invert)World.Named("Camera").AddComponent(typeof(Invert));
		// Both are cleared, so anything found afterwards was set during this frame.
		RenderTexture.active = null;
		RenderTexture.globals.Clear();
		Game.Frame();
		var mat = (Material)typeof(Invert).GetField("mat", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(inv);
		Assert.Equal("target", RenderTexture.active.name);
		Assert.Equal("screen", RenderTexture.globals["_RenderTex"].name);
		Assert.Equal(0, mat.pass);
		Assert.Contains("Shader \"Hidden/Invert\"", mat.shaderText);
		Assert.Contains("SetTexture [_RenderTex] { combine one-texture }", mat.shaderText);
	}

	[Fact]
	public void FontTest () {
		World.Start(0);
		var f = (fonttest)World.Named("splash").AddComponent(typeof(fonttest));
		f.style = new GUIStyle();
		Game.Frame();
		Assert.Same(f.style, GUI.skin.box);
	}

	// The restart button at (0.3, 0.2), scale (0.36, 0.15), in pixels from the bottom left.
	[Fact]
	public void ButtRect () {
		World.Start(2);
		var gc = World.Find<GameControl>();
		Rect r = gc.ButtRect(gc.result_butt[0]);
		// x = 0.3 × 1280 − 0.36 × 1280 / 2 = 384 − 230.4; y = 0.2 × 720 − 0.15 × 720 / 2 = 144 −
		// 54.
		Assert.Equal(153.6f, r.x, 1);
		Assert.Equal(90f, r.y, 1);
		Assert.Equal(460.8f, r.width, 1);
		Assert.Equal(108f, r.height, 1);
		Assert.True(r.Contains(new Vector2(384, 144)));
		Assert.True(r.Contains(new Vector2(160, 95)));
		// The top edge is 90 + 108 = 198, so y 200 is outside, and x 150 is left of 153.6.
		Assert.False(r.Contains(new Vector2(384, 200)));
		Assert.False(r.Contains(new Vector2(150, 144)));
	}

	[Fact]
	public void DisplayTime () {
		World.Start(2);
		var gc = World.Find<GameControl>();
		// The hundredths are cut rather than rounded: .456 gives .45, not .46.
		Assert.Equal("01:15.45", gc.DisplayTime(75.456f));
		// Minutes go past 59, while 3660 gets the placeholder.
		Assert.Equal("60:00.00", gc.DisplayTime(3600));
		Assert.Equal("--:--:--", gc.DisplayTime(3660));
	}
}
