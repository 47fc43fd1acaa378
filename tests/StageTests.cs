/*
 * Plays stages of the scene that scene_builder builds, moving the plane straight onto objects
 * instead of flying it there by input. start fills the static g, c and map that every helper
 * reads, so each test calls Scene.fresh and then start before anything else. Buttons are pressed
 * by sending button_click to the game object. Results are read from game_data, the plane's state
 * and position, and the HUD children.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Jobs 7–13: playing a stage of the built scene. The stage's map is emptied and laid out along local y 0:
// hangar0 0, mail 4, mailbox 6, coin 8, key 10, hourglass 12, bubble 14, hangar1 20, trigger 24, water 28, hangar2 40,
// and one solid tile of layer 0 below the start.
[Collection("scene")]
public class StageTests {
	static game g;
	static control c;
	static Transform map;
	static game_data d { get { return game_data.Instance(); } }

	static void click(int id, int data = 0) { g.gameObject.SendMessage("button_click", new int[] { id, data }); }
	static Transform obj(string n) { return map.FindChild(n); }
	static GameObject hud(string n) { return GameObject.Find("hud").transform.FindChild(n).gameObject; }
	/// <summary>
	/// One frame after landing or placing lets the game react before the checks.
	/// </summary>
	static void land(Transform t) { c.land(t.position, 1); Host.Frame(); }
	static void fly(Vector3 p) { c.place(p, 0, 9, 1); Host.Frame(); }
	static stage_data cur() { return d.levels[d.current_level].stages[d.current_stage]; }

	/// <summary>
	/// Places a child of the stage map at local x with a uniform scale; the renderer is there
	/// because the checks read the material of the mail and the water.
	/// </summary>
	static Transform add(string name, float x, float s = 1) {
		GameObject o = new GameObject(name);
		o.AddComponent<MeshRenderer>();
		o.transform.parent = map;
		o.transform.localPosition = new Vector3(x, 0, 0);
		o.transform.localScale = new Vector3(s, s, 1);
		return o.transform;
	}

	/// <summary>
	/// Sets one tile left of and below the map's centre and returns the world point of its centre,
	/// with y flipped because tile rows count downward. With an even width and height, tx = w/2 - 4
	/// gives local x = -3.5 tile widths, and ty = h/2 + 4 gives local y = -4.5 tile heights.
	/// </summary>
	static Vector3 solid_tile() {
		napsmap m = g.get_map();
		int tx = m.tilemapWidth / 2 - 4, ty = m.tilemapHeight / 2 + 4;
		m.set_tile_at(tx, ty, 1, 0);
		return map.TransformPoint(new Vector3((tx + 0.5f - m.tilemapWidth / 2f) * m.tileWidth, (m.tilemapHeight / 2f - ty - 0.5f) * m.tileHeight, 0));
	}

	static void start(int lv, int st) {
		GameObject go = scene_builder.build();
		Host.Frame();
		g = go.GetComponent<game>();
		c = GameObject.Find("plane").GetComponent<control>();
		map = g.levels[lv].GetChild(st).GetComponent<stage>().map;
		for (int i = map.childCount - 1; i >= 0; i--)
			Object.DestroyImmediate(map.GetChild(i).gameObject);
		add("hangar0", 0, 2);
		add("mail", 4).gameObject.AddComponent<mail>();
		Transform b = add("mailbox", 6);
		add("wing", 0).parent = b;
		b.gameObject.AddComponent<mailbox>();
		add("coin", 8).gameObject.AddComponent<CoinPickup>();
		add("key", 10).gameObject.AddComponent<key>();
		add("hourglass", 12).gameObject.AddComponent<free_hourglass>();
		add("bubble", 14).gameObject.AddComponent<land_bubble>();
		add("hangar1", 20, 2);
		trigger t = add("trigger", 24).gameObject.AddComponent<trigger>();
		t.gameObject.AddComponent<BoxCollider2D>();
		t.linked_objects = new Transform[0];
		t.tile_set = 1;
		add("water", 28, 2).gameObject.AddComponent<water_surface>();
		add("hangar2", 40, 2);
		d.first_time = false;
		g.startup();
		Host.Run(0.3f);
		// The chosen stage is unlocked so that button 100 plus the stage, with the level as data,
		// enters it.
		d.levels[lv].stages[st].locked = 0;
		click(100 + st, lv);
		Host.Frame();
		napsmap m = g.get_map();
		m.create(m.tilemapWidth, m.tilemapHeight, null);
	}

	[Fact]
	public void mail_picked_up_and_delivered_is_saved_and_greyed_next_start() {
		Scene.fresh();
		string file = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
		Host.prefs_file = file;
		start(0, 1);
		// Landing on the mail makes it carried: mails_delivered counts it until the mailbox moves
		// it into stage_mails_collected.
		land(obj("mail"));
		Assert.Equal(1, d.mails_delivered());
		Assert.True(obj("mail").GetComponent<mail>().collected);
		land(obj("mailbox"));
		Assert.Equal(0, d.mails_delivered());
		Assert.Equal(1, d.stage_mails_collected());
		Assert.Equal("1/1", hud("mails_delivered").transform.FindChild("num").GetComponent<TextMesh>().text);

		// A second start on the same prefs file acts as a restart: the mail delivered before is
		// still collected, drawn at alpha 0.25, and cannot be carried again.
		Scene.fresh();
		Host.prefs_file = file;
		start(0, 1);
		Host.Frame();
		Assert.True(obj("mail").GetComponent<mail>().collected);
		Assert.Equal(0.25f, obj("mail").GetComponent<Renderer>().material.color.a);
		land(obj("mail"));
		Assert.Equal(0, d.mails_delivered());
		File.Delete(file);
	}

	[Fact]
	public void coin_key_and_free_hourglass_are_taken_once() {
		Scene.fresh();
		start(0, 1);
		int h = d.hourglasses;
		for (int i = 0; i < 2; i++) {
			land(obj("coin"));
			land(obj("key"));
			land(obj("hourglass"));
			land(obj("hangar0"));
		}
		Assert.Equal(1, d.coins_collected());
		Assert.Equal(1, d.keys_collected());
		Assert.True(hud("key").activeSelf);
		Assert.Equal(h + 1, d.hourglasses);
		Assert.Equal(4, d.rewards & 4);
		Assert.False(obj("hourglass").gameObject.activeSelf);
	}

	[Fact]
	public void bubble_holds_the_plane_and_a_bought_checkpoint_is_the_restart_point() {
		Scene.fresh();
		start(0, 1);
		Transform b = obj("bubble");
		// Flown into the bubble, the plane is held in state 3 close to the bubble's centre.
		fly(b.position);
		Host.Run(0.5f);
		Assert.Equal(3, c.get_state());
		Assert.InRange((c.get_pos() - b.position).magnitude, 0f, 0.05f);

		// One coin is just enough for the checkpoint offered at hangar1; button 35 spends it and
		// closes the question.
		d.coins = 1;
		fly(obj("hangar1").position);
		Assert.Equal(3, c.get_state());
		Assert.Equal(1, g.get_landed_hangar());
		Host.Frame();
		Assert.True(hud("pay_ask").activeSelf);
		click(35);
		Assert.Equal(0, d.coins);
		Assert.True(d.checkpoint_owned(1));
		Assert.False(hud("pay_ask").activeSelf);

		// After a crash, button 26 restarts from the bought checkpoint rather than from hangar0.
		fly(solid_tile());
		Assert.Equal(999, g.get_game_state());
		click(26);
		Host.Frame();
		Assert.Equal(1, g.get_game_state());
		Assert.Equal(3, c.get_state());
		Assert.Equal(obj("hangar1").position.x, c.get_pos().x, 3);
	}

	[Fact]
	public void crash_offers_the_retry_choices_and_each_does_its_part() {
		Scene.fresh();
		start(0, 1);
		// With no hourglasses, the retry question hides its hourglass option, and the first retry
		// shows tip 0.
		d.hourglasses = 0;
		fly(solid_tile());
		Assert.Equal(999, g.get_game_state());
		Assert.Equal(1, d.get_retries());
		Assert.True(hud("tip").activeSelf);
		Assert.Equal(0, g.get_hud().current_tip);
		Assert.True(hud("retry_ask").activeSelf);
		Assert.False(hud("retry_ask").transform.FindChild("hourglass").gameObject.activeSelf);
		click(34);
		Host.Run(0.5f);
		Assert.Equal(1, d.hourglasses);

		// A second crash counts retry 2 and hides the tip; with an hourglass now held, its option
		// shows. Button 30 restarts at hangar0.
		click(26);
		fly(obj("hangar1").position + new Vector3(0, 10, 0));
		Host.Run(2);
		fly(solid_tile());
		Assert.Equal(2, d.get_retries());
		Assert.False(hud("tip").activeSelf);
		Assert.True(hud("retry_ask").transform.FindChild("hourglass").gameObject.activeSelf);
		click(30);
		Host.Frame();
		Assert.Equal(1, g.get_game_state());
		Assert.False(hud("retry_ask").activeSelf);
		Assert.Equal(obj("hangar0").position.x, c.get_pos().x, 3);
	}

	[Fact]
	public void hourglass_rewinds_to_about_three_seconds_back() {
		Scene.fresh();
		start(0, 1);
		d.hourglasses = 1;
		// The broom stalls high above the start and recovers; the HUD hourglass shows once 1.25 s is kept.
		c.place(obj("hangar0").position + new Vector3(0, 12, 0), 85, 0, 2);
		List<Vector3> path = new List<Vector3>();
		for (int i = 0; i < 237; i++) {
			Host.Frame();
			path.Add(c.get_pos());
			if (i == 60) Assert.False(hud("hourglass").activeSelf);
		}
		// path[59] is 177 frames before the last recorded position, and the rewind is expected to
		// come back near it.
		Vector3 back = path[59];
		Assert.True(hud("hourglass").activeSelf);
		land(obj("coin"));
		fly(solid_tile());
		Assert.Equal(999, g.get_game_state());
		// Button 33 spends the hourglass and plays the timewarp effect; up to 60 frames are
		// allowed for it to end in state 1.
		click(33);
		Assert.Equal(0, d.hourglasses);
		Host.Run(0.5f);
		Assert.True(hud("timewarp").GetComponent<Renderer>().enabled);
		for (int i = 0; i < 60 && g.get_game_state() != 1; i++) Host.Frame();
		Assert.Equal(1, g.get_game_state());
		Assert.False(hud("timewarp").GetComponent<Renderer>().enabled);
		Assert.InRange((c.get_pos() - back).magnitude, 0f, 0.6f);
		// The restored stall goes on as it went on then.
		int k = path.FindIndex(p => (p - c.get_pos()).magnitude < 0.001f);
		Host.Run(1);
		Assert.InRange((c.get_pos() - path[k + 60]).magnitude, 0f, 0.01f);
		Assert.Equal(0, d.coins_collected());
		Assert.False(obj("coin").GetComponent<CoinPickup>().collected);
	}

	[Fact]
	public void trigger_switches_the_tile_set_through_the_teleport_wipe() {
		Scene.fresh();
		Texture2D t1 = new Texture2D(64, 64), t2 = new Texture2D(64, 64);
		// The same two textures are registered under each tile path prefix, so loading a tile set
		// finds them whichever prefix it uses.
		foreach (string p in new[] { "tiles/", "tiles/IOS/", "tiles/c_" }) {
			Host.Register(p + "a", t1);
			Host.Register(p + "b", t2);
		}
		start(0, 1);
		napsmap m = g.get_map();
		m.load_tile_file("b", 1);
		m.assign_tiles(t1, t1);
		// The trigger's tile_set 1 was prepared by load_tile_file; the old texture stays while the
		// teleport wipe shows, then gives way to the new one.
		fly(obj("trigger").position);
		Assert.True(hud("teleport").activeSelf);
		Assert.Same(t1, m.get_tex_tiles());
		Host.Run(0.3f);
		Assert.Same(t2, m.get_tex_tiles());
		Assert.False(hud("teleport").activeSelf);
	}

	[Fact]
	public void water_drains_oxygen_to_a_crash() {
		Scene.fresh();
		start(0, 1);
		obj("water").GetComponent<water_surface>().uv_speed = 0.6f;
		land(obj("water"));
		Host.Run(2);
		// The texture keeps one repeat a tile and scrolls at its speed.
		Material mat = obj("water").GetComponent<Renderer>().material;
		float o = mat.mainTextureOffset.x;
		Host.Frame();
		Assert.Equal(obj("water").localScale.x / g.get_map().tileWidth, mat.mainTextureScale.x, 3);
		// At uv_speed 0.6, an offset step of 0.01 in one frame matches a frame of 1/60 s.
		Assert.Equal(0.01f, mat.mainTextureOffset.x - o, 4);
		Assert.True(g.oxy.gameObject.activeSelf);
		Assert.InRange(g.get_oxy_value(), 0.5f, 0.7f);
		Host.Run(3.2f);
		Assert.Equal(999, g.get_game_state());
		Assert.True(hud("retry_ask").activeSelf);
	}

	[Fact]
	public void last_hangar_ends_the_stage_with_its_stars_and_opens_the_next() {
		Scene.fresh();
		start(0, 1);
		int coins = d.coins;
		land(obj("coin"));
		fly(obj("hangar2").position);
		Assert.Equal(11, g.get_game_state());
		// The stage result is stored as star mask 5, bits 1 and 4, and the one picked-up coin is
		// added to the total.
		Assert.Equal(1 | 4, d.get_stars_mask(0, 1));
		Assert.Equal(coins + 1, d.coins);
		Assert.False(d.get_stage_locked(0, 2));
		Assert.True(d.get_new_stage(0, 2));
		Assert.True(hud("stage_results").activeSelf);
	}

	[Fact]
	public void a_finished_world_opens_the_next_level() {
		Scene.fresh();
		start(0, 9);
		// All other stages of level 0 are completed and level 1 needs no stars, so ending stage 9
		// finishes the world: state 12, level 1 and its first stage open, and the end results
		// shown.
		foreach (stage_data s in d.levels[0].stages)
			if (s != cur()) s.completed = 1;
		d.levels[1].access_stars = 0;
		d.levels[1].locked = 1;
		fly(obj("hangar2").position);
		Assert.Equal(12, g.get_game_state());
		Assert.Equal(0, d.get_locked(1));
		Assert.False(d.get_stage_locked(1, 0));
		Assert.True(hud("end_results").activeSelf);
	}
}
