/*
 * Checks the splash scene (0) and the menu scene (1) through the Game and World harness. Each test
 * first resets the engine's global state. It then sets only the PRSettings and PlayerPrefs values
 * that the scene's first frame reads, and loads the scene. Menu and BackToChallenge must set those
 * values between Reset and Load, so the scene starts with them in place.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {
	// Scene 1 of a build for store `store`, with its first frame run (Start).
	static config Menu (int store) {
		Game.Reset();
		// The store is set after Reset and before Load, so scene 1 starts with this store.
		PRSettings.Store = store;
		Game.Load(1);
		Game.Frame();
		return World.Find<config>();
	}

	[Fact]
	public void Splash () {
		World.Start(0);
		var s = World.Find<splash>();
		// Expected scale is 0.5 × 0.5 × 1280/720 ≈ 0.4444, checked to 4 decimals.
		Assert.Equal(0.5f * 0.5f * 1280 / 720, s.ce.localScale.y, 4);
		s.Store = 1;
		s.bundleID = new[] { "id0", "id1" };
		s.appName = new[] { "name0", "name1" };
		// Awake runs again after the arrays are replaced, so Store 1 picks element 1 of each:
		// "id1" and "name1".
		s.Send("Awake");
		Assert.Equal(("id1", "name1", 1), (PRSettings.bundleID, PRSettings.appName, PRSettings.Store));
		// Scene 0 is still loaded after 150 frames and is replaced by scene 1 within 3 more, so
		// the switch falls between frames 150 and 153.
		Game.Run(150 * Game.FrameTime);
		Assert.Equal(0, Application.loadedLevel);
		Game.Run(3 * Game.FrameTime);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(World.Find<menus>());
	}

	// Store 7: a trial with its buy frame; the trial button shows and stays until bought.
	[Fact]
	public void StoreSetup () {
		var c = Menu(7);
		Assert.Same(c.store_menu[7], c.rate_texture);
		Assert.Same(c.store_menu[7], World.Tex(c.rate_butt).texture);
		Assert.Equal("store link 7", c.rate_link);
		Assert.True(c.isTrial);
		Assert.False(c.isLite);
		Assert.Same(c.buy_texture[1], World.Tex(c.buy_frame).texture);
		Assert.Same(c.quit_texture[1], World.Tex(c.quit_butt).texture);
		Assert.True(World.Tex(c.trial_butt).enabled);
		// While isTrial stays true, Buy_WP8 and UpdateTrial leave both the trial button and quit
		// art 1 unchanged.
		c.Buy_WP8();
		c.UpdateTrial();
		Assert.True(World.Tex(c.trial_butt).enabled);
		Assert.Same(c.quit_texture[1], World.Tex(c.quit_butt).texture);
		c.isTrial = false;
		c.Buy_WP8();
		Assert.False(World.Tex(c.trial_butt).enabled);
		Assert.Same(c.quit_texture[0], World.Tex(c.quit_butt).texture);
		// The bought state is undone by hand, so the check shows UpdateTrial alone restores it.
		World.Tex(c.trial_butt).enabled = true;
		World.Tex(c.quit_butt).texture = c.quit_texture[1];
		c.UpdateTrial();
		Assert.False(World.Tex(c.trial_butt).enabled);
		Assert.Same(c.quit_texture[0], World.Tex(c.quit_butt).texture);
	}

	// Lite flag, buy link and quit art of the other stores; none is a trial.
	[Fact]
	public void StoreBranches () {
		// Each tuple is (store, expected isLite, expected buy_link, quit texture index). For
		// example, store 3 is lite, uses store 2's link and uses quit art 1.
		foreach (var (store, lite, buy, quit) in new[] { (1, true, "store link 0", 1), (2, false, "store link 2", 2), (3, true, "store link 2", 1), (4, false, "buy link", 0) }) {
			var c = Menu(store);
			Assert.Equal((lite, buy, false), (c.isLite, c.buy_link, c.isTrial));
			Assert.Equal("store link " + store, c.rate_link);
			Assert.Same(c.quit_texture[quit], World.Tex(c.quit_butt).texture);
			Assert.Equal("buy_frame0", World.Tex(c.buy_frame).texture.name);
			Assert.False(World.Tex(c.trial_butt).enabled);
		}
	}

	[Fact]
	public void MenuStart () {
		World.Start(1);
		var m = World.Find<menus>();
		float ratio = 1280f / 720;
		// 0.125 × 0.3 × 1280/720 ≈ 0.0667.
		Assert.Equal(0.125f * 0.3f * ratio, m.main_butt[6].localScale.y, 4);
		Assert.Equal(0.5f * 0.1f * ratio, m.challenge_butt[6].localScale.y, 4);
		Assert.Equal(0.5f * 0.1f * ratio, m.options_buttA[5].localScale.y, 4);
		Assert.Equal(0.5f * 0.1f * ratio, m.options_buttB[2].localScale.y, 4);
		Assert.Equal(0.15f * ratio, m.challengeRoot_butt[3].localScale.y, 4);
		// These are set after Load but before the first frame, so Start reads them.
		foreach (var (key, value) in new[] { ("Control_acc", 5), ("ChallengeCup", 2), ("ChallengePassed", 3), ("ChallengePassedII", 4), ("Car ID0", 1), ("awake_id", 1), ("IsPassed", 1) })
			PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetFloat("volume_sfx", 0.3f);
		m.car_drag.position = new Vector3(1, 2, 3);
		Game.Frame();
		// Control_acc keeps the 5 set above, while keys left unset come back with defaults such as
		// 331 and 13.
		Assert.Equal(5, PlayerPrefs.GetInt("Control_acc"));
		Assert.Equal(331, PlayerPrefs.GetInt("Control_brake"));
		Assert.Equal(13, PlayerPrefs.GetInt("Control_pause"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Control_tiltSen"));
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("volume_music"));
		Assert.Equal((2, 3, 4), (m.ChallengeCup, m.ChallengePassed[0], m.ChallengePassed[1]));
		Assert.Equal((1, 1), (m.awake_id, m.IsPassed));
		// Both values reach the fields but are zeroed in PlayerPrefs, so the next load does not
		// see them again.
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("awake_id"), PlayerPrefs.GetInt("IsPassed")));
		Car car = m.mycar;
		Assert.Equal("car1(Clone)", car.gameObject.name);
		Assert.True(Scene.Contains(car.gameObject));
		Assert.Equal(new Vector3(1, 2, 3), car.transform.position);
		Assert.False(((Controller)car.GetComponent(typeof(Controller))).enabled);
		// Replacing the car destroys the old instance rather than keeping it.
		m.InstanCar(0);
		Assert.False(Scene.Contains(car.gameObject));
		Assert.Equal("car0(Clone)", m.mycar.gameObject.name);
		Assert.Equal("1", ((GUIText)m.setup_butt[3].GetComponent(typeof(GUIText))).text);
		Assert.Equal("1", ((GUIText)m.setup_butt[4].GetComponent(typeof(GUIText))).text);
		Assert.Same(m.setup_speed[2], World.Tex(m.setup_butt[5]).texture);
		Assert.Same(m.setup_speed[1], World.Tex(m.setup_butt[6]).texture);
		Assert.All(new[] { m.menu_sound, m.pos_sound, m.neg_sound, m.stamp_sound }, a => Assert.Equal(0.3f, a.volume));
		Assert.Equal(0.9f, m.menu_music.volume);
		Assert.True(m.menu_music.isPlaying);
		Assert.False(m.stamp_sound.isPlaying);
		Assert.True(m.main_butt.All(b => World.Tex(b).enabled));
	}

	// After a challenge race: the challenge screen, stamped when passed; no trial buttons then.
	[Fact]
	public void BackToChallenge () {
		// Runs twice with awake_id 2, first not passed and then passed.
		foreach (int passed in new[] { 0, 1 }) {
			Game.Reset();
			PRSettings.Store = 7;
			PlayerPrefs.SetInt("awake_id", 2);
			PlayerPrefs.SetInt("IsPassed", passed);
			Game.Load(1);
			Game.Frame();
			var m = World.Find<menus>();
			Assert.True(m.main_butt.All(b => !World.Tex(b).enabled));
			Assert.True(m.challengeRoot_butt.All(b => World.Tex(b).enabled));
			// menu_id is private, so it is read by reflection.
			Assert.Equal(3, typeof(menus).GetField("menu_id", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m));
			Assert.Equal(passed == 1, m.stamp_sound.isPlaying);
			Assert.False(World.Tex(m.trial_butt[0]).enabled);
		}
	}
}
