/*
 * Builds the whole scene in code. The "game" root gets the game's components, clips and prefabs,
 * and the "plane" broom is set up. The camera carries the title counters and the HUD from
 * build_hud, the "title" root holds the front, and there is the hidden oxygen bar. Seven levels of
 * ten stages each come from add_stage, then the level picker. Every object comes from obj, and off
 * hides one and returns its transform. Scripts find many of these objects by name: game finds
 * "hud", "plane" and "camera", and pickups find "game". Renaming an object breaks those lookups.
 */
using UnityEngine;

// The scene the scripts look up by name, as the Unity scene held it: "game", "plane", "camera" (the title's
// counters, and "hud" under it), "title" (holding "front"), "oxy", the seven levels of ten stages, "picker".
public static class scene_builder {
	/// <summary>
	/// Level names in order. Level i's root object takes worlds[i], game.Start copies it into
	/// game_data, and its stages are named from it, such as "Meadows 1".
	/// </summary>
	static readonly string[] worlds = {"Meadows", "Forest", "Lake", "Caves", "Mountains", "Clouds", "Castle"};
	/// <summary>
	/// The order is part of the game's logic. game.purchased maps indices 0–3 to coin packs, 4–7 to
	/// hourglass packs and 8–13 to the items. buy_product buys indices below 8 as consumables.
	/// priced stores these indices as button data.
	/// </summary>
	static readonly string[] skus = {"coins_25", "coins_50", "coins_100", "coins_500", "hourglasses_25", "hourglasses_50",
		"hourglasses_100", "hourglasses_500", "no_ads", "magnet", "compass", "chest", "enemy", "air"};

	// Every object is a sprite: a renderer at a local point and scale.
	static GameObject obj(string name, Transform parent, float x = 0, float y = 0, float sx = 1, float sy = 1) {
		// With a null parent the local position and scale are world values. z is always 0, and the
		// rotation starts as identity.
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		g.transform.localRotation = Quaternion.identity;
		g.transform.localScale = new Vector3(sx, sy, 1);
		g.AddComponent<MeshRenderer>();
		return g;
	}
	/// <summary>
	/// A deactivated object is no longer found by GameObject.Find, but Transform.Find from its
	/// parent still reaches it. So hidden dialogs are looked up through "hud".
	/// </summary>
	static Transform off(GameObject g) { g.SetActive(false); return g.transform; }
	static TextMesh text(string name, Transform parent, float x = 0, float y = 0) { return obj(name, parent, x, y).AddComponent<TextMesh>(); }
	// An icon with its number, "num".
	static Transform counter(string name, Transform parent, float x, float y) {
		Transform t = obj(name, parent, x, y).transform;
		text("num", t);
		return t;
	}
	/// <summary>
	/// function_id selects the action and data holds its argument. The ids used here are the
	/// numbers game.button_click and stage_button switch on, and working is set true for every
	/// button.
	/// </summary>
	static floating_button button(string name, Transform parent, int id, int data, float x, float y) {
		GameObject g = obj(name, parent, x, y);
		g.AddComponent<input>();
		floating_button b = g.AddComponent<floating_button>();
		b.function_id = id;
		b.data = data;
		b.working = true;
		return b;
	}
	/// <summary>
	/// A buy button uses id 50 with the sku index as data, which game.buy_product receives. The sku
	/// name goes onto set_price, and a "price" text sits 0.8 below.
	/// </summary>
	static void priced(string name, Transform parent, int sku, float x, float y) {
		floating_button b = button(name, parent, 50, sku, x, y);
		b.gameObject.AddComponent<set_price>().android_sku = skus[sku];
		text("price", b.transform, 0, -0.8f);
	}
	// A hidden dialog with two buttons, below the screen (the HUD slides it up) or where it shows (y 0).
	static Transform dialog(Transform hud, string name, string a, int ida, string b, int idb, float y = -8, float x = 2) {
		// The two buttons sit x to the left and right, 2.75 below the dialog's centre. For
		// example, pay_ask with x 4 puts "buy" at -4 and "free" at 4.
		Transform d = obj(name, hud, 0, y).transform;
		button(a, d, ida, 0, -x, -2.75f);
		button(b, d, idb, 0, x, -2.75f);
		return off(d.gameObject);
	}
	/// <summary>
	/// A particle object at the root with ptc_kill, made into a prefab. The returned transform is
	/// what coins, stars and stage frames instantiate.
	/// </summary>
	static Transform particles(string name) {
		GameObject g = obj(name, null);
		g.AddComponent<ParticleSystem>();
		g.AddComponent<ptc_kill>();
		return Host.MakePrefab(g.transform);
	}
	/// <summary>
	/// A hidden tip panel with an 8 by 3 tab, a name text and an item slot. Callers fill tip_prefab
	/// afterwards.
	/// </summary>
	static tip make_tip(Transform hud, string name) {
		GameObject g = obj(name, hud);
		g.AddComponent<input>();
		tip t = g.AddComponent<tip>();
		obj("tab", g.transform, 0, 1, 8, 3);
		text("name", g.transform, 0, 1.5f);
		obj("item", g.transform, 0, 0.5f);
		off(g);
		return t;
	}

	/// <summary>
	/// Returns the "game" root, which carries the game component that Program drives.
	/// </summary>
	public static GameObject build() {
		GameObject go = new GameObject("game");
		game g = go.AddComponent<game>();
		go.AddComponent<input>();
		go.AddComponent<language>();
		go.AddComponent<ad_billing>();
		go.AddComponent<ad_adcolony>();
		video_jukebox jb = go.AddComponent<video_jukebox>();
		jb.heyzap = new video_network_heyzap();
		jb.unityads = new video_network_unityads();
		go.AddComponent<AudioSource>();
		g.snd_key = new AudioClip { name = "key" };
		g.snd_unlock = new AudioClip { name = "unlock" };
		g.snd_wrong = new AudioClip { name = "wrong" };
		g.skus = skus;
		// Registered under a path so code can fetch the skull prefab by that name, not by a field.
		Host.Register("prefabs/skull", Host.MakePrefab(obj("skull", null)));
		// One star burst prefab is shared by the game, the results stars and every stage frame.
		Transform stars_ptc = particles("ptc_stars");
		g.ptc_stars_prefab = stars_ptc;
		g.ptc_mailbox_prefab = particles("ptc_mailbox");
		g.spend_coin_prefab = Host.MakePrefab(obj("spend_coin", null).AddComponent<spend_coin>().transform);
		g.earn_coin_prefab = Host.MakePrefab(obj("earn_coin", null).AddComponent<earn_coin>().transform);

		// The broom sits at the root. control moves it, and game finds it by the name "plane".
		GameObject plane = obj("plane", null);
		plane.AddComponent<plane_parameters>();
		plane.AddComponent<input>();
		plane.AddComponent<control>();

		GameObject sky = obj("sky", null);
		// Two parallax layers. "far" scrolls uv 0–256 at speed 0.25, and "near" scrolls 256–512 at
		// 0.5.
		for(int i = 0; i < 2; i++) {
			skypiece p = obj(i == 0 ? "far" : "near", sky.transform, 0, 0, 60, 10).AddComponent<skypiece>();
			p.start_uv = i*256;
			p.end_uv = i*256 + 256;
			p.speed = 0.25f + i*0.25f;
		}
		// This one sky prefab fills all seven title skies and the three sky slots of every stage.
		Transform sky_prefab = Host.MakePrefab(sky.transform);

		// The camera holds the title's counters and the HUD.
		GameObject cam = obj("camera", null);
		cam.AddComponent<Camera>();
		cam.AddComponent<_camera>();
		Transform c = cam.transform;
		obj("clouds", c, 0, 0, 20, 12);
		obj("witch", off(obj("cutscene", c))).AddComponent<witch_end>();
		obj("MainLogo", c, 0, 2, 8, 3).AddComponent<sgumming>();
		obj("load_bar_up", c, 0, -4.75f, 3, 0.5f);
		obj("load_bar_dwn", c, 0, -4.75f, 3, 0.5f);
		obj("btn_restore", c, 7, 4);
		// Six counters are stacked one unit apart from y 4 down to -1. Each has a "num" text that
		// is read by its name.
		string[] title = {"coins", "stars", "mails", "checkpoints", "retries", "distance"};
		for(int i = 0; i < title.Length; i++)
			counter(title[i], c, 0, 4 - i);

		// The title: "front" under its own root, which it switches off when done.
		GameObject front = obj("front", obj("title", null).transform);
		front.AddComponent<input>();
		frontend f = front.AddComponent<frontend>();
		f.music = new AudioClip { name = "music" };
		f.cutscene_music = new AudioClip { name = "cutscene" };
		// One sky per world, all seven sharing the same prefab and the file name "sky".
		f.skies_prefabs = new Transform[7];
		f.skies_files = new string[7];
		for(int i = 0; i < 7; i++) {
			f.skies_prefabs[i] = sky_prefab;
			f.skies_files[i] = "sky";
		}
		obj("witch", front.transform, -3, 0, 2, 2).AddComponent<witch_front>();
		obj("zaki", front.transform, 4, -2, 2, 2).AddComponent<frontzaki>();

		GameObject oxy = obj("oxy", null);
		oxy.AddComponent<AudioSource>();
		// game.oxy points at this bar. It starts hidden, and game switches it on and off as the
		// broom enters or leaves water.
		g.oxy = oxy.AddComponent<oxy_bar>();
		obj("back", oxy.transform, 0, 0, 1, 0.2f);
		obj("full", oxy.transform, 0, 0, 1, 0.2f);
		off(oxy);

		build_hud(c, stars_ptc);

		// The levels: world 0 open, the others locked behind more stars and coins.
		g.levels = new Transform[7];
		for(int lv = 0; lv < 7; lv++) {
			GameObject l = obj(worlds[lv], null);
			level lc = l.AddComponent<level>();
			// Worked values: level 0 is open with no stars and no cost, while level 3 needs 24
			// stars and costs 90 coins. game.Start copies the stars and cost each run, and the
			// lock only on a first run.
			lc.locked = lv > 0;
			lc.access_stars = lv*8;
			lc.cost = lv*30;
			g.levels[lv] = l.transform;
			// Stages are added in order as children. game.Start and start_stage index stages by
			// child position.
			for(int st = 0; st < 10; st++)
				add_stage(l.transform, lv, st, sky_prefab, stars_ptc);
		}

		// The grid picker of levels and stages.
		GameObject pick = obj("picker", null, 0, -100);
		pick.AddComponent<input>();
		GameObject lb = obj("level_button", null);
		lb.AddComponent<input>();
		lb.AddComponent<floating_button>();
		lb.AddComponent<level_frame>();
		text("num", lb.transform);
		obj("lock", lb.transform);
		for(int i = 1; i <= 3; i++)
			obj("star" + i, lb.transform, i*0.5f - 1, -0.7f, 0.4f, 0.4f);
		// The level button prefab carries a lock and three stars at x -0.5, 0 and 0.5.
		pick.AddComponent<level_selection>().level_button_prefab = Host.MakePrefab(lb.transform);
		obj("_levels", pick.transform);
		obj("_stages", pick.transform);
		return go;
	}

	static void build_hud(Transform cam, Transform stars_ptc) {
		// Every HUD part hangs under "hud" on the camera. game looks up dialogs as children of
		// this object by name.
		GameObject hud = obj("hud", cam);
		Transform h = hud.transform;
		HudOverlay ho = hud.AddComponent<HudOverlay>();
		GameObject carnival = obj("carnival", null);
		carnival.AddComponent<ParticleSystem>();
		ho.carnival_prefab = Host.MakePrefab(carnival.transform);

		foreach(string n in new[] {"stage_name", "stage_name_s", "world_name", "world_name_s"})
			text(n, h, 0, n.StartsWith("stage") ? 1 : 2);
		obj("timewarp", h, 0, 0, 20, 12).AddComponent<timewarp>();
		foreach(string n in new[] {"black_a", "black_b", "cblack_a", "cblack_b"})
			obj(n, h, 0, n.EndsWith("a") ? 4.5f : -4.5f, 20, 1);
		obj("teleport", h, 0, 0, 1, 10);
		obj("map", h);
		off(obj("cup", h, 0, 0, 6, 6));
		// The left column (x set by the HUD), from the top.
		counter("coins", h, 0, 4.2f);
		counter("coins_found", h, 0, 3.2f);
		string[] items = {"compass", "magnet", "chest", "enemy", "air"};
		for(int i = 0; i < items.Length; i++)
			obj(items[i], h, 0, 2.2f - i);
		GameObject cb = obj("compass_b", h, 0, -2, 2, 2);
		obj("compass_pin", cb.transform);
		// Six coin icons inside "coins" are spaced 0.4 apart from x 1, giving 1, 1.4, up to 3.
		for(int i = 0; i < 6; i++)
			obj("coin" + i, h.FindChild("coins"), 1 + i*0.4f, 0, 0.4f, 0.4f);
		// The right column.
		counter("stars", h, 0, 4.2f);
		counter("distance", h, 0, 3.4f);
		counter("retries", h, 0, 2.6f);
		counter("mails_delivered", h, 0, 1.8f);
		obj("key", h, 0, 1);
		obj("broom", h, 0, -0.5f);
		// Id 33 is the rewind in game.stage_button. "hourglass_off" takes the same spot.
		GameObject hg = button("hourglass", h, 33, 0, 0, -1.5f).gameObject;
		text("num", hg.transform);
		hg.AddComponent<hourglass>();
		obj("top", hg.transform, 0, 0.25f);
		obj("bottom", hg.transform, 0, -0.25f);
		obj("hourglass_off", h, 0, -1.5f);
		GameObject mails = obj("mails", h, 0, 4.2f);
		for(int i = 0; i < 6; i++)
			obj("mail" + i, mails.transform, -i*0.4f, 0, 0.4f, 0.4f);
		// The menu row along the bottom, from pause to the right (x set by the HUD).
		string[] menu = {"pause", "levels", "shop", "hiscores", "achievements", "moreapps", "facebook", "restart"};
		// These ids are parallel to menu: pause 1, levels 21, shop 18, hiscores 22, achievements
		// 44, moreapps 45, facebook 46, restart 29. Reordering one list without the other gives a
		// button the wrong action.
		int[] ids = {1, 21, 18, 22, 44, 45, 46, 29};
		for(int i = 0; i < menu.Length; i++) {
			floating_button b = button(menu[i], h, ids[i], 0, 0, -4.2f);
			b.hud = true;
			obj(i == 0 ? "icon" : "coin", b.transform, 0.5f, 0.5f, 0.5f, 0.5f);
		}

		// Dialogs.
		Transform retry = dialog(h, "retry_ask", "restart", 29, "retry", 26);
		GameObject hb = button("hourglass", retry, 33, 0, 0, -2.75f).gameObject;
		text("name_s", text("name", hb.transform).transform);
		button("video_hourglass", retry, 34, 0, 0, -2.75f);
		// "yes" (37) quits the application, and "no" (38) closes the question.
		dialog(h, "exit_ask", "yes", 37, "no", 38);
		off(obj("tip_ask", h, 0, -8));
		// "buy" (35) spends a coin on the checkpoint, and "free" (36) plays a video for it. x 4
		// spreads the buttons wider.
		Transform pay = dialog(h, "pay_ask", "buy", 35, "free", 36, -8, 4);
		text("free", pay.FindChild("free"));
		obj("pay_tap", pay).AddComponent<pay_tap>();
		// These two questions sit at y 0 rather than below the screen.
		dialog(h, "buy_ask", "yes", 39, "no", 40, 0);
		dialog(h, "restart_ask", "yes", 30, "no", 31, 0);
		GameObject sr = obj("stage_results", h);
		sr.AddComponent<stage_results>();
		for(int i = 1; i <= 3; i++)
			obj("star" + i, sr.transform, i*2 - 4, 1).AddComponent<stage_star>().ptc_prefab = stars_ptc;
		text("mails", sr.transform, -2, -1);
		text("coins", sr.transform, 2, -1);
		// Id 43 continues to the map, as it does on the end results.
		button("continue", sr.transform, 43, 0, 0, -2.5f);
		off(sr);
		GameObject er = obj("end_results", h);
		er.AddComponent<end_results>();
		text("stars", er.transform, 0, 1);
		obj("witch", er.transform, 0, 3).AddComponent<witch_end>();
		button("continue", er.transform, 43, 0, 0, -2.5f);
		off(er);
		GameObject sh = obj("shop_show", h);
		sh.AddComponent<shop>();
		string[] goods = {"25coins", "50coins", "100coins", "noads", "magnet", "compass", "chest", "enemy", "air"};
		for(int i = 0; i < goods.Length; i++)
			priced(goods[i], sh.transform, i < 3 ? i : i + 5, (i%3)*4 - 4, 2 - (i/3)*2.5f);
		off(sh);
		tip t = make_tip(h, "tip");
		t.tip_prefab = new Transform[] { Host.MakePrefab(obj("tip_hourglass", null).transform) };
		int[] packs = {25, 50, 100, 500};
		for(int i = 0; i < 4; i++) {
			// Coin pack i and hourglass pack i share x = 2i-3, giving -3, -1, 1 and 3, with both
			// at y -1.5.
			priced(packs[i] + "coins", t.transform, i, i*2 - 3, -1.5f);
			priced(packs[i] + "hourglasses", t.transform, i + 4, i*2 - 3, -1.5f);
		}
		tip first = make_tip(h, "tip_first");
		// The first tip has no prefabs of its own. It shows the animated tutorial strip instead.
		first.tip_prefab = new Transform[0];
		obj("tut", first.transform, 0, -0.5f, 4, 2).AddComponent<change_tut>();
		GameObject tap = obj("taptap", h, 5, -2);
		tap.AddComponent<taptap>();
		foreach(string n in new[] {"hand", "r_tap", "l_tap"})
			obj(n, tap.transform);
		off(tap);
		GameObject pop = obj("tut_popup", h, 0, 2.5f);
		obj("gfx", pop.transform, -2, 0, 2, 2);
		text("text", pop.transform, 1, 0);
		off(pop);
		GameObject score = obj("score", null);
		score.AddComponent<scoreitem>();
		obj("icon", score.transform, -3, 0);
		foreach(string n in new[] {"rank", "name", "score"})
			text(n, score.transform);
		GameObject hs = obj("hiscoretable", h);
		// Each hiscore row is instantiated from this prefab with an icon and rank, name and score
		// texts.
		hs.AddComponent<hiscoretable>().score_prefab = Host.MakePrefab(score.transform);
		off(hs);

		// The world map: a tab of ten stage buttons per level, 13 apart.
		GameObject ls = obj("level_selection", h);
		ls.AddComponent<input>();
		ls.AddComponent<levelselection>();
		foreach(string n in new[] {"l_arrow", "r_arrow", "black_a", "black_b"})
			obj(n, ls.transform, 0, n.StartsWith("black") ? (n.EndsWith("a") ? 4.5f : -4.5f) : 0);
		GameObject zk = obj("cut_zaki", ls.transform);
		obj("mls", zk.transform).AddComponent<ParticleSystem>();
		obj("witch", ls.transform).AddComponent<hud_witch>();
		obj("arrow", ls.transform).AddComponent<stagearrow>();
		for(int lv = 0; lv < 7; lv++) {
			// Level frames are 13 apart, so level 3's frame is at x 39.
			GameObject lf = obj("level" + lv, ls.transform, lv*13, 0);
			lf.AddComponent<levelframe>().level_id = lv;
			Transform tab = obj("tab", lf.transform, 3, 0).transform;
			text("name", tab, 0, 3.5f);
			// "stars_need" (42) shows tip 5. "coins_need" (41) carries the level as data for the
			// buy question.
			text("num", button("stars_need", tab, 42, lv, -2, 3).transform);
			Transform coins = button("coins_need", tab, 41, lv, 2, 3).transform;
			text("num", coins);
			obj("glow", coins);
			for(int st = 0; st < 10; st++) {
				// Stage buttons run from x -4.5 to 4.5, with even stages raised to y 1.5.
				GameObject sf = obj("stage" + st, tab, st - 4.5f, st%2 == 0 ? 1.5f : 0);
				sf.AddComponent<AudioSource>();
				sf.AddComponent<stageframe>().ptc_prefab = stars_ptc;
				// Id 100+st with the level as data. game starts stage id-100 of that level, so
				// button 107 on level 2 starts stage 7.
				button("button", sf.transform, 100 + st, lv, 0, 0).avoid_drag = true;
				for(int i = 1; i <= 3; i++)
					obj("star" + i, sf.transform, i*0.3f - 0.6f, 0.6f, 0.3f, 0.3f);
			}
		}
		// The map stays hidden until the HUD shows it.
		off(ls);
	}

	// A stage: its map (a napsmap over maps/stage, closed beyond the end) holds three hangars (start, checkpoint, end),
	// the mails, coins, a key and the mailbox that both mails reach, and on a few stages of world 0 a world object.
	static void add_stage(Transform level, int lv, int st, Transform sky, Transform stars_ptc) {
		// Stages are named from the level and a number from 1, as in "Forest 3".
		GameObject s = obj(level.name + " " + (st + 1), level);
		Transform m = obj("map", s.transform).transform;
		// game.get_level_map reads this field to reach the stage's map.
		s.AddComponent<stage>().map = m;
		napsmap n = m.gameObject.AddComponent<napsmap>();
		n.map_file = "stage";
		n.tile_file = n.tile_file_2 = n.tile_file_3 = "tiles";
		n.sky_file = n.sky_file_2 = n.sky_file_3 = "sky";
		n.sky_prefab = n.sky_prefab_2 = n.sky_prefab_3 = sky;
		// 64 by 16 tiles of size 1. game.solid uses these values to turn a point into a tile.
		n.tilemapWidth = 64;
		n.tilemapHeight = 16;
		n.tileWidth = n.tileHeight = 1;
		n.Materials = new Material[] { new Material() };
		// Hangars sit at x -24, 4 and 26, and the last one is taller. game collects children whose
		// name contains "hangar" in child order: index 0 is the start, 1 the checkpoint and 2 the
		// end, which finishes the stage.
		float[] hx = {-24, 4, 26}, hy = {0, 0, 1};
		for(int i = 0; i < 3; i++)
			obj("hangar" + i, m, hx[i], hy[i], 3, i == 2 ? 5 : 2);
		// Mails sit at x -17 and -6.5. Coins sit at -13 on the ground and at 16 and 20, raised by
		// 1.5.
		float[] mx = {-17, -6.5f}, my = {0, 0}, cx = {-13, 16, 20}, cy = {0, 1.5f, 1.5f};
		for(int i = 0; i < 2; i++)
			obj("mail" + i, m, mx[i], my[i]).AddComponent<mail>();
		for(int i = 0; i < 3; i++)
			obj("coin" + i, m, cx[i], cy[i]).AddComponent<CoinPickup>();
		GameObject k = obj("key", m, -9, 0);
		k.AddComponent<key>();
		obj("ptc", k.transform).AddComponent<ParticleSystem>();
		GameObject mb = obj("mailbox", m, -4, 0, 2, 2);
		mb.AddComponent<mailbox>();
		obj("wing", mb.transform);
		// Only world 0's stages get one extra object each, chosen by stage index; the other worlds
		// stop here.
		if(lv != 0)
			return;
		switch(st) {
		case 0:
			GameObject z = obj("zaki", m, -20, 3);
			z.AddComponent<AudioSource>();
			z.AddComponent<zaki>();
			obj("ptc", z.transform).AddComponent<ParticleSystem>();
			break;
		case 1:
			obj("bubble", m, -14, 3, 2, 2).AddComponent<land_bubble>();
			break;
		case 2:
			GameObject door = obj("door", m, -10, 4.5f, 1, 2);
			// The door moves 3 up when the trigger links to it. The trigger also carries tile set
			// 1.
			door.AddComponent<dynamic_object>().offset = new Vector3(0, 3, 0);
			GameObject tr = obj("trigger", m, -14, 4);
			tr.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
			trigger tg = tr.AddComponent<trigger>();
			tg.linked_objects = new Transform[] { door.transform };
			tg.tile_set = 1;
			break;
		case 3:
			obj("wind", m, -14, 4, 4, 3).AddComponent<wind_zone>().angle = 90;
			break;
		case 4:
			obj("water", m, -14, -3, 6, 2).AddComponent<water_surface>();
			break;
		case 5:
			obj("free_hourglass", m, -14, 3).AddComponent<free_hourglass>();
			break;
		case 6:
			// A rope of five nodes from the ceiling, and a man hanging from its last node.
			Transform r = obj("rope", m, -14, 5).transform;
			for(int i = 0; i < 5; i++)
				obj("node" + i, r);
			r.gameObject.AddComponent<rope>();
			// Node 4, the last one, carries the rigidbody that the man is attached to.
			r.GetChild(4).gameObject.AddComponent<Rigidbody>();
			GameObject body = obj("man", m, -14, 0.5f);
			body.AddComponent<Rigidbody>();
			body.AddComponent<CharacterJoint>();
			body.AddComponent<man>().attached_to = r.GetChild(4);
			break;
		}
	}
}
