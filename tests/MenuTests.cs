/*
 * Menu and HUD tests that play the built scene through real touches. to_map saves progress and
 * walks from the title to the level map, tap presses a transform at its screen position for two
 * frames, and apart checks that shown buttons stay a unit apart. The tests cover the saved
 * counters, dragging the map, the picker, floating_button messages, the pause and exit questions,
 * tips and buying a world. The shared static g relies on the scene collection running these tests
 * one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1, 2, 3, 4, 14, 15 and 16: the title, the map, the picker, buttons, the HUD's menus, tips and buying a world.
[Collection("scene")]
public class MenuTests {
	static game g;
	static game_data d { get { return game_data.Instance(); } }
	static Transform hud(string n) { return GameObject.Find("hud").transform.FindChild(n); }
	// A press reaches every working button within one unit of it, so no two shown buttons lie that close.
	static void apart() {
		// Only working, unlocked buttons take presses, so only they are compared.
		floating_button[] shown = GameObject.Find("hud").GetComponentsInChildren<floating_button>().Where(b => b.working && !b.locked).ToArray();
		foreach (floating_button a in shown)
			foreach (floating_button b in shown)
				Assert.True(a == b || Mathf.Abs(a.transform.position.x - b.transform.position.x) >= 1 || Mathf.Abs(a.transform.position.y - b.transform.position.y) >= 1, a.name + " and " + b.name);
	}
	// A finger held for a few frames on the screen, as a real tap is.
	static void tap(Transform t) {
		Vector2 s = Host.WorldToScreen(t.position);
		// Screen is 800 by 480 unless set otherwise, and a press outside that box could never
		// happen.
		Assert.True(s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height, t.name + " is off the screen");
		Host.TouchDown(s);
		Host.Frame();
		Host.Frame();
		Host.TouchUp();
		// The 0.3 s after release gives the button time to respond before the next check.
		Host.Run(0.3f);
	}

	// Saved progress, so the title leads to the map.
	static void to_map(int coins, string file = null) {
		Scene.fresh();
		// With a null prefs file, PlayerPrefs.Save writes nothing and progress lives only in
		// memory.
		Host.prefs_file = file;
		d.coins = coins;
		d.total_retries = 3;
		d.save();
		g = scene_builder.build().GetComponent<game>();
		Host.Run(0.5f);
		// The first tap, at 0.5 s, leaves state 0; the second, 3.5 s later, is the one after which
		// the tests find the map.
		Host.Tap(new Vector2(400, 240));
		Assert.Equal(0, g.get_game_state());
		Host.Run(3.5f);
		Host.Tap(new Vector2(400, 240));
		Host.Run(1f);
	}

	[Fact]
	public void title_shows_saved_counters_and_a_tap_after_the_lock_reaches_the_map() {
		// A unique temporary prefs file lets the saved counters outlive Scene.fresh and reach the
		// rebuilt title.
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		to_map(7, file);
		Assert.Equal(10, g.get_game_state());
		Assert.Equal("7", Camera.main.transform.FindChild("coins").FindChild("num").GetComponent<TextMesh>().text);
		Assert.Equal("3", Camera.main.transform.FindChild("retries").FindChild("num").GetComponent<TextMesh>().text);
		Assert.True(hud("level_selection").gameObject.activeSelf);
		Assert.False(GameObject.Find("front"));
		Assert.Equal(0f, d.fade_white);

		// A flight to the mailbox saves the distance flown, and the next title shows it.
		tap(hud("level_selection").FindChild("level0").FindChild("tab").FindChild("stage0").FindChild("button"));
		Host.Run(1f);
		Host.Tap(new Vector2(400, 240));
		Host.Run(3f);
		Assert.Equal(2, d.stage_mails_collected());
		float flown = d.total_broom_used;
		Scene.fresh();
		Host.prefs_file = file;
		scene_builder.build();
		Host.Frame();
		File.Delete(file);
		// The distance shown is a whole number, at least 10 and at most what was flown.
		Assert.InRange(int.Parse(Camera.main.transform.FindChild("distance").FindChild("num").GetComponent<TextMesh>().text), 10, flown);
	}

	[Fact]
	public void escape_on_the_title_quits() {
		Scene.fresh();
		scene_builder.build();
		Host.Run(4f);
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.quit);
	}

	[Fact]
	public void map_drags_within_its_limits_and_only_an_open_stage_starts() {
		to_map(0);
		Transform ls = hud("level_selection");
		float x0 = ls.localPosition.x;
		// The map opens scrolled to minus the position of world 0's newest open stage.
		Assert.Equal(-ls.GetComponent<levelselection>().get_stage_position(0, d.find_new_stage(0)), x0, 2);
		Host.TouchDown(new Vector2(700, 300));
		// A leftward drag of 20 pixels a frame for 30 frames, 580 pixels in all.
		for(int i = 0; i < 30; i++) { Host.TouchMove(new Vector2(700 - i * 20, 300)); Host.Frame(); }
		Host.TouchUp();
		Host.Run(1f);
		Assert.True(ls.localPosition.x < x0 - 5);
		for(int k = 0; k < 5; k++) {
			Host.TouchDown(new Vector2(100, 300));
			for(int i = 0; i < 30; i++) { Host.TouchMove(new Vector2(100 + i * 20, 300)); Host.Frame(); }
			Host.TouchUp();
			Host.Run(0.5f);
		}
		// Five rightward drags overshoot, and the map stops at its limit of 0.
		Assert.InRange(ls.localPosition.x, -0.01f, 0.01f);
		Transform tab = ls.FindChild("level0").FindChild("tab");
		tap(tab.FindChild("stage1").FindChild("button"));
		// Stage 1 is not open, so its button leaves the game in state 10; stage 0 then starts
		// play.
		Assert.Equal(10, g.get_game_state());
		tap(tab.FindChild("stage0").FindChild("button"));
		Assert.Equal(1, g.get_game_state());
		Assert.Equal(0, d.current_stage);
		Assert.False(ls.gameObject.activeSelf);
		Assert.True(hud("taptap").gameObject.activeSelf);
	}

	[Fact]
	public void a_new_stage_plays_its_arrow_once_and_locked_worlds_show_their_needs() {
		to_map(0);
		d.levels[0].stages[1].locked = 0;
		d.levels[0].stages[1].newstage = true;
		Host.Frame();
		Transform ls = hud("level_selection");
		Assert.True(ls.FindChild("level0").FindChild("tab").FindChild("stage1").GetComponent<stageframe>().enter > 0);
		// Showing the arrow clears the new-stage flag, so the arrow plays only once.
		Assert.False(d.get_new_stage(0, 1));
		Transform tab1 = ls.FindChild("level1").FindChild("tab");
		// World 1 shows its needs of 30 coins and 8 stars, and its stage buttons do not work.
		Assert.Equal("30", tab1.FindChild("coins_need").FindChild("num").GetComponent<TextMesh>().text);
		Assert.Equal("8", tab1.FindChild("stars_need").FindChild("num").GetComponent<TextMesh>().text);
		Assert.False(tab1.FindChild("stage0").FindChild("button").GetComponent<floating_button>().working);
	}

	[Fact]
	public void picker_lays_out_buttons_and_slides_them_out_in_turn() {
		Scene.fresh();
		scene_builder.build();
		Host.TouchDown(new Vector2(1, 1));
		Host.Frame();
		Host.TouchUp();
		Transform pick = GameObject.Find("picker").transform;
		Transform levels = pick.FindChild("_levels"), stages = pick.FindChild("_stages");
		Assert.Equal(12, levels.childCount);
		Assert.Equal(10, stages.childCount);
		// Stage labels count from 1, so the tenth reads 10.
		Assert.Equal("10", stages.GetChild(9).FindChild("num").GetComponent<TextMesh>().text);
		Assert.False(levels.GetChild(0).FindChild("num").gameObject.activeSelf);
		Assert.True(levels.GetChild(0).FindChild("lock").gameObject.activeSelf);
		Vector3 first = levels.GetChild(0).localPosition, last = levels.GetChild(11).localPosition;
		// Level buttons are 2.5 apart; after 0.4 s the first has dropped more than 15 while the
		// last has not moved, so they leave in turn.
		Assert.Equal(2.5f, last.x - levels.GetChild(10).localPosition.x, 2);
		Host.Run(0.4f);
		Assert.True(levels.GetChild(0).localPosition.y < first.y - 15);
		Assert.Equal(last, levels.GetChild(11).localPosition);
	}

	/// <summary>
	/// Records the data of the button_click message sent to its game object.
	/// </summary>
	class recorder : MonoBehaviour {
		public int[] got;
		void button_click(int[] d) { got = d; }
	}

	[Fact]
	public void a_button_sends_its_id_and_data_once_for_a_press_inside_it() {
		Scene.fresh();
		GameObject go = new GameObject("game");
		go.AddComponent<game>().enabled = false;
		recorder r = go.AddComponent<recorder>();
		new GameObject("camera").AddComponent<Camera>();
		GameObject b = new GameObject("b");
		b.AddComponent<MeshRenderer>();
		b.AddComponent<input>();
		floating_button fb = b.AddComponent<floating_button>();
		fb.function_id = 999;
		fb.data = 5;
		fb.working = true;
		fb.autoreset = false;
		Host.Run(0.1f);
		// A tap 3 units away from the button sends nothing.
		Host.Tap(Host.WorldToScreen(new Vector3(3, 0, 0)));
		Assert.Null(r.got);
		tap(b.transform);
		Assert.Equal(new[] { 999, 5 }, new[] { r.got[0], r.got[1] });
		r.got = null;
		Host.Run(0.5f);
		// With autoreset off, the button ignores a second press until reset is called.
		tap(b.transform);
		Assert.Null(r.got);
		fb.reset();
		Host.Run(0.5f);
		tap(b.transform);
		Assert.NotNull(r.got);
	}

	[Fact]
	public void pause_menu_and_exit_question_open_and_close_with_their_buttons() {
		to_map(0);
		tap(hud("level_selection").FindChild("level0").FindChild("tab").FindChild("stage0").FindChild("button"));
		Assert.False(hud("levels").gameObject.activeSelf);
		tap(hud("pause"));
		Assert.True(g.get_paused());
		Assert.True(hud("levels").gameObject.activeSelf);
		tap(hud("pause"));
		Assert.False(g.get_paused());
		Assert.False(hud("levels").gameObject.activeSelf);
		// Escape during play opens the exit question rather than quitting.
		Host.PressKey(KeyCode.Escape);
		Host.Run(0.5f);
		Assert.True(hud("exit_ask").gameObject.activeSelf);
		tap(hud("exit_ask").FindChild("no"));
		Assert.False(hud("exit_ask").gameObject.activeSelf);
		Assert.False(Host.quit);
	}

	[Fact]
	public void tip_shows_its_text_and_its_tap_sends_its_id() {
		to_map(0);
		tap(hud("levels"));
		g.get_hud().ShowTip(0);
		Host.Run(1.5f);
		Transform t = hud("tip");
		string text = t.FindChild("name").GetComponent<TextMesh>().text;
		Assert.Equal(d.get_string("str_tip_0"), text);
		Assert.NotEqual("str_tip_0", text);
		Assert.False(t.FindChild("25hourglasses").gameObject.activeSelf);
		tap(t.FindChild("tab"));
		Assert.Equal(10, g.get_hud().current_tip);
		Assert.True(t.FindChild("25hourglasses").gameObject.activeSelf);
		// A tip without a number drops the last tip's prefab.
		tip tp = t.GetComponent<tip>();
		tp.set_tip(0);
		tp.set_tip(255);
		Host.Frame();
		Assert.Null(t.FindChild("tip_hourglass(Clone)"));
	}

	/// <summary>
	/// Counts only the button_click messages whose id is 300.
	/// </summary>
	class clicks : MonoBehaviour { public int n300; void button_click(int[] d) { if (d[0] == 300) n300++; } }

	[Fact]
	public void first_start_plays_stage_0_with_the_first_tip_and_its_tap_closes_it() {
		Scene.fresh();
		g = scene_builder.build().GetComponent<game>();
		// With no saved progress, the first tap after 4.5 s leads straight into play with the
		// first tip.
		Host.Run(4.5f);
		Host.Tap(new Vector2(400, 240));
		Host.Run(2f);
		Assert.Equal(1, g.get_game_state());
		Transform t = hud("tip_first");
		Assert.True(t.gameObject.activeSelf);
		// Added after the tip is up, so only the tab's own tap is counted.
		clicks k = g.gameObject.AddComponent<clicks>();
		tap(t.FindChild("tab"));
		Assert.False(t.gameObject.activeSelf);
		Assert.Equal(1, k.n300);
	}

	[Fact]
	public void the_map_and_what_opens_over_it_keep_their_buttons_apart() {
		to_map(0);
		levelselection ls = hud("level_selection").GetComponent<levelselection>();
		HudOverlay h = g.get_hud();
		// The map alone first, then each question and tip 4 opened over it.
		Action[] over = { () => { }, h.exit_ask_on, h.buy_ask_on, h.restart_ask_on, () => h.ShowTip(4) };
		foreach (Action on in over) {
			on();
			Host.Run(1);
			// Positions run from 0 down to -77.5 in steps of 0.5, giving 156 scroll positions
			// checked for each overlay.
			for (float x = 0; x > -78; x -= 0.5f) {
				ls.force_pos(x);
				Host.Frame();
				apart();
			}
			// Every overlay is closed, so the next one is checked on its own.
			h.exit_ask_off();
			h.buy_ask_off();
			h.restart_ask_off();
			h.tip_off();
		}
	}

	[Fact]
	public void a_world_is_bought_with_enough_coins_and_refused_with_too_few() {
		to_map(20);
		g.get_hud().force_next_level();
		Host.Run(0.5f);
		Transform coins = hud("level_selection").FindChild("level1").FindChild("tab").FindChild("coins_need");
		tap(coins);
		// 20 coins fall short of world 1's 30, so tip 4 shows instead of the buy question.
		Assert.Equal(4, g.get_hud().current_tip);
		Assert.False(hud("buy_ask").gameObject.activeSelf);
		g.get_hud().tip_off();
		d.coins = 100;
		Host.Run(0.5f);
		tap(coins);
		Assert.True(hud("buy_ask").gameObject.activeSelf);
		tap(hud("buy_ask").FindChild("yes"));
		Assert.Equal(0, d.get_locked(1));
		// Buying with 100 coins spends 30 and leaves 70.
		Assert.Equal(70, d.coins);
		Assert.False(hud("buy_ask").gameObject.activeSelf);
	}
}
