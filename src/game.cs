/*
 * Runs the game from the object "game". game_state selects the title, the map, a stage, a crash
 * and the results screens. button_click and stage_button turn HUD button ids into state changes.
 * While a stage plays, stage_update adds distance, lands the broom on hangars, drains oxygen in
 * water and checks the tile map for a crash. It also records moments for the hourglass rewind.
 * Each stage keeps saved masks in game_data plus tmp masks for what the current try carries. The
 * tmp masks merge into the saved ones on mail delivery and at stage end.
 */
using UnityEngine;
using System.Collections.Generic;

// The game's hub on the object "game": states, the stage's run, the menus and the store's answers.
public class game : MonoBehaviour {
	public Transform ptc_stars_prefab;
	public Transform ptc_mailbox_prefab;
	public Transform spend_coin_prefab;
	public Transform earn_coin_prefab;
	public AudioClip snd_key;
	public AudioClip snd_unlock;
	public AudioClip snd_wrong;
	public float locked_time = 1.0f;
	public Transform[] levels;
	public oxy_bar oxy;
	/// <summary>
	/// Set by scene_builder. Its index order decides what buy_product and purchased do with each
	/// sku.
	/// </summary>
	public string[] skus;
	public string billing_key = "YOUR_BILLING_KEY";

	private game_data _gamedata;
	private HudOverlay hud;
	private int game_state = 0; // 0 title, 10 menu, 1 playing, 999 crashed, 11 stage results, 12 world results
	private bool paused = false;
	/// <summary>
	/// True while the tap hint shows. The first take-off clears it along with the hints.
	/// </summary>
	private bool taptap = false;
	/// <summary>
	/// The level chosen by a "coins_need" button (41), used when the yes answer (39) comes.
	/// </summary>
	private int buy_level;
	/// <summary>
	/// Asks Update to move the map to the current stage on the next frame, after the HUD has had
	/// that frame.
	/// </summary>
	private bool scroll_map;

	void Start () {
		_gamedata = game_data.Instance();
		hud = GameObject.Find("hud").GetComponent<HudOverlay>();
		// The scene's levels and stages give game_data their names and the levels' settings.
		for(int l = 0; l < levels.Length; l++) {
			level lv = levels[l].GetComponent<level>();
			level_data ld = _gamedata.levels[l];
			ld.name = levels[l].name;
			// The access stars and cost are copied on every run. The lock is copied only on a
			// first run, so unlocks kept in game_data are not undone.
			ld.access_stars = (ushort)lv.access_stars;
			ld.cost = (ushort)lv.cost;
			if(_gamedata.first_time)
				ld.locked = (ushort)(lv.locked ? 1 : 0);
			// Stops at whichever is shorter, the scene's children or game_data's stages. Every
			// stage starts inactive until start_stage.
			for(int s = 0; s < levels[l].childCount && s < ld.stages.Length; s++) {
				ld.stages[s].name = levels[l].GetChild(s).name;
				levels[l].GetChild(s).gameObject.SetActive(false);
			}
		}
		start_store();
	}

	public int get_game_state() { return game_state; }
	public bool get_paused() { return paused; }
	public HudOverlay get_hud() { return hud; }
	public video_jukebox get_jukebox() { return GetComponent<video_jukebox>(); }

	/// <summary>
	/// Leaving the title goes to the map. On a first run it goes straight into stage 0 of world 0
	/// and shows the first tip.
	/// </summary>
	public void startup() {
		game_state = 10;
		paused = false;
		hud.keys_on();
		hud.level_selection_on();
		scroll_map = true;
		if(_gamedata.first_time) {
			start_stage(0, 0);
			hud.tip_first_on();
		}
	}

	void start_stage(int lv, int st) {
		_gamedata.current_level = lv;
		_gamedata.current_stage = st;
		game_state = 1;
		paused = false;
		// Only the chosen stage stays active, so the map lookups and GetComponentsInChildren in
		// stage_begin see just that stage.
		for(int l = 0; l < levels.Length; l++)
			for(int s = 0; s < levels[l].childCount; s++)
				levels[l].GetChild(s).gameObject.SetActive(l == lv && s == st);
		hud.keys_off();
		stage_begin();
		hud.stage_name_on();
		hud.taptap_on();
		taptap = true;
		// World 0's first eight stages show the tutorial string "str_tut_" plus the stage index.
		if(lv == 0 && st < 8)
			hud.tutorial_popup_on(_gamedata.get_string("str_tut_" + st.ToString()));
		_gamedata.zaki_can_move = false;
	}

	void pause_menu(bool on) {
		paused = on;
		if(on) hud.keys_on(); else hud.keys_off();
	}

	bool hud_open(string child) {
		// The toggle buttons rely on whether the named HUD child is active.
		return hud.transform.FindChild(child).gameObject.activeSelf;
	}

	void Update () {
		// After the title the white fades back out, as the title's own fade does.
		if(game_state != 0 && _gamedata.fade_white > 0)
			_gamedata.fade_white = Mathf.Max(0, _gamedata.fade_white - Time.deltaTime*3f);
		// The map stands on the new stage once its frames have started and know their stages.
		if(scroll_map) {
			scroll_map = false;
			hud.complete_stage();
		}
		// Escape asks to exit only from the map or during a stage.
		if((game_state == 10 || game_state == 1) && Input.GetKeyDown(KeyCode.Escape))
			hud.exit_ask_on();
		if(game_state == 1 || game_state == 999) {
			stage_update();
			// The first tap takes off and clears the hints.
			if(taptap && get_plane_state() != 3) {
				taptap = false;
				hud.taptap_off();
				hud.tutorial_popup_off();
			}
		}
	}

	void button_click_wrong(int[] d) {
		GetComponent<AudioSource>().PlayOneShot(snd_wrong);
	}

	void button_click(int[] d) {
		int lv;
		// stage_button handles the stage's own ids first and returns true for them.
		if(stage_button(d[0], d[1]))
			return;
		switch(d[0]) {
		case 1:
			if(game_state == 1) pause_menu(!paused);
			break;
		case 18:
			if(hud_open("shop_show")) hud.shop_off(); else hud.shop_on();
			break;
		case 21:
			if(hud_open("level_selection")) hud.level_selection_off(); else hud.level_selection_on();
			break;
		case 22:
			if(hud_open("hiscoretable")) hud.hiscores_off(); else hud.hiscores_on();
			break;
		case 29:
			// The question closes the pay or retry dialog under it; its no opens that one again.
			hud.restart_ask_on();
			hud.pay_ask_off();
			hud.retry_ask_off();
			break;
		case 31:
			hud.restart_ask_off();
			break;
		case 32:
			hud.ShowTip(10);
			break;
		case 37:
			Application.Quit();
			break;
		case 38:
			hud.exit_ask_off();
			break;
		case 39:
			lv = buy_level;
			// Coins are checked again at the answer. If they fall short, the question just closes
			// with nothing bought.
			if(_gamedata.coins >= _gamedata.get_coins_needed(lv)) {
				_gamedata.coins -= _gamedata.get_coins_needed(lv);
				_gamedata.levels[lv].locked = 0;
				_gamedata.levels[lv].stages[0].locked = 0;
				_gamedata.levels[lv].stages[0].newstage = true;
				_gamedata.save();
			}
			hud.buy_ask_off();
			break;
		case 40:
			hud.buy_ask_off();
			break;
		case 41:
			// d[1] is the level from the button's data. Without enough coins, tip 4 shows instead.
			if(_gamedata.coins >= _gamedata.get_coins_needed(d[1])) {
				buy_level = d[1];
				hud.buy_ask_on();
			} else {
				hud.ShowTip(4);
			}
			break;
		case 42:
			hud.ShowTip(5);
			break;
		case 43:
			// From the world results (12) the map opens forced to the next level. From stage
			// results (11) it opens and scrolls to the stage.
			if(game_state == 12) {
				hud.results_off();
				hud.stage_results_off();
				game_state = 10;
				hud.keys_on();
				hud.force_next_level();
				hud.level_selection_on(true);
			} else if(game_state == 11) {
				hud.stage_results_off();
				game_state = 10;
				hud.keys_on();
				hud.level_selection_on();
				scroll_map = true;
			}
			break;
		case 44:
			show_achievements();
			break;
		case 45:
			reward_link("YOUR_MORE_APPS_URL", 2);
			break;
		case 46:
			reward_link("YOUR_FACEBOOK_URL", 1);
			break;
		case 50:
			buy_product(d[1]);
			break;
		case 300:
			hud.tip_first_off();
			break;
		default:
			// Ids 100–109 are stage buttons. The stage starts only if its level and stage are
			// unlocked and the map isn't locked.
			if(d[0] >= 100 && d[0] < 110) {
				lv = d[1];
				int st = d[0] - 100;
				if(_gamedata.get_locked(lv) == 0 && !_gamedata.get_stage_locked(lv, st) && !hud.get_locked_level_selection())
					start_stage(lv, st);
			}
			break;
		}
	}

	void show_achievements() {
		GooglePlayManager.instance.ShowAchievementsUI();
	}

	/// <summary>
	/// A checkpoint's id is simply its hangar index, so hangar 1 is checkpoint 1.
	/// </summary>
	public int get_checkpoint_id(int hangar) { return hangar; }

	public void cutscene_off() { }

	// Once per link, a visit earns 25 coins.
	void reward_link(string url, int bit) {
		Application.OpenURL(url);
		// Bits 1 and 2 mark the two links, and bit 4 marks the free hourglass. For example, a
		// first visit via button 45 sets bit 2 and adds 25 coins, while later visits only open the
		// link.
		if((_gamedata.rewards & bit) == 0) {
			_gamedata.rewards |= bit;
			_gamedata.coins += 25;
			_gamedata.save();
		}
	}

	void init_language_strings(int n) { game_data.Instance().init_language_strings(n); }
	void add_language_string(string[] s) { game_data.Instance().add_language_string(s); }

	// The stage's run: pickups, landing and checkpoints, crash and retry, time machine, water, tile sets, stage end.
	private control _plane;
	/// <summary>
	/// Empty arrays keep the getters working before any stage has begun.
	/// </summary>
	private mail[] mails = new mail[0];
	private CoinPickup[] coins = new CoinPickup[0];
	private key[] keys = new key[0];
	private land_bubble[] bubbles = new land_bubble[0];
	private water_surface[] waters = new water_surface[0];
	private List<Transform> hangars = new List<Transform>();
	/// <summary>
	/// Flight snapshots for the time machine, oldest first.
	/// </summary>
	private List<time_moment> moments = new List<time_moment>();
	/// <summary>
	/// rewind_time below 0 means no rewind is running. check_time counts down to the next video
	/// check.
	/// </summary>
	private float oxygen = 1, distance, play_time, rewind_time = -1, check_time;
	/// <summary>
	/// bubble -1 means not landed on a bubble. inside_hangar is the hangar the broom was in last
	/// frame, or -1.
	/// </summary>
	private int tile_set, new_tile_set, inside_hangar, bubble = -1, last_plane_state = 3;
	private bool in_water;

	control ctl() {
		if(!_plane) _plane = GameObject.Find("plane").GetComponent<control>();
		return _plane;
	}
	stage_data cur_stage() { return _gamedata.levels[_gamedata.current_level].stages[_gamedata.current_stage]; }

	public Transform get_level_map() { return levels[_gamedata.current_level].GetChild(_gamedata.current_stage).GetComponent<stage>().map; }
	public napsmap get_map() { return get_level_map().GetComponent<napsmap>(); }
	public Transform get_plane() { return ctl().transform; }
	public Vector3 get_plane_pos() { return ctl().get_pos(); }
	public Vector3 get_plane_real_pos() { return ctl().transform.position; }
	public int get_plane_state() { return ctl().get_state(); }
	public float get_speed() { return ctl().get_speed(); }
	public float get_oxy_value() { return oxygen; }
	public float get_distance() { return distance; }
	public void add_wind(Vector2 w) { ctl().add_wind(w); }
	public int get_n_coins() { return coins.Length; }
	public Transform get_coin(int i) { return coins[i].transform; }
	public int get_n_mails() { return mails.Length; }
	public Transform get_mail(int i) { return mails[i].transform; }
	public Transform get_key() { return keys.Length > 0 ? keys[0].transform : null; }
	public int get_landed_hangar() { return _gamedata.current_hangar; }

	/// <summary>
	/// Pickup id i sets bit 1&lt;&lt;i in a ushort mask, so coin 2 sets 4.
	/// </summary>
	public void mail_collect(int id) { cur_stage().tmp_mails_delivered |= (ushort)(1 << id); }
	public void coin_collect(int id) { cur_stage().tmp_coins_collected |= (ushort)(1 << id); }
	public void key_collect(int id) {
		cur_stage().tmp_keys_collected |= (ushort)(1 << id);
		hud.key_on();
	}
	public void mail_delivery() {
		stage_data s = cur_stage();
		// Carried mails become delivered and are saved at once. stage_begin clears only the tmp
		// masks, so a later crash keeps them.
		s.mails_delivered |= s.tmp_mails_delivered;
		s.tmp_mails_delivered = 0;
		_gamedata.save();
		hud.mails_delivered_on();
	}
	public void get_free_hourglass() {
		_gamedata.hourglasses++;
		_gamedata.rewards |= 4;
		_gamedata.save();
	}

	// The map's pickups take their ids in child order and show what is saved or carried.
	void reset_pickups(stage_data s) {
		for(int i = 0; i < mails.Length; i++) {
			mails[i].set_id(i);
			// A pickup shows as taken if it is either saved or carried this try.
			mails[i].reset(((s.mails_delivered | s.tmp_mails_delivered) & (1 << i)) != 0);
		}
		for(int i = 0; i < coins.Length; i++) {
			coins[i].set_id(i);
			coins[i].reset(((s.coins_collected | s.tmp_coins_collected) & (1 << i)) != 0);
		}
		for(int i = 0; i < keys.Length; i++) {
			keys[i].set_id(i);
			keys[i].collected = ((s.keys_collected | s.tmp_keys_collected) & (1 << i)) != 0;
		}
		if(s.tmp_keys_collected == 0) hud.key_off();
	}

	// A try begins landed on the restart hangar, carrying nothing.
	void stage_begin() {
		stage_data s = cur_stage();
		Transform m = get_level_map();
		// true includes inactive children, so hidden pickups get ids too.
		mails = m.GetComponentsInChildren<mail>(true);
		coins = m.GetComponentsInChildren<CoinPickup>(true);
		keys = m.GetComponentsInChildren<key>(true);
		bubbles = m.GetComponentsInChildren<land_bubble>(true);
		waters = m.GetComponentsInChildren<water_surface>(true);
		hangars.Clear();
		// Hangar indices follow the map's child order among names containing "hangar".
		for(int i = 0; i < m.childCount; i++)
			if(m.GetChild(i).name.Contains("hangar")) hangars.Add(m.GetChild(i));
		_gamedata.num_mails = mails.Length;
		_gamedata.num_coins = coins.Length;
		// The star count is the number of bits set in the stage's saved stars.
		_gamedata.stars = game_data.bits((byte)s.stars);
		s.tmp_mails_delivered = s.tmp_coins_collected = s.tmp_keys_collected = 0;
		reset_pickups(s);
		foreach(mailbox b in m.GetComponentsInChildren<mailbox>(true)) b.reset();
		foreach(land_bubble b in bubbles) b.reset();
		foreach(trigger t in m.GetComponentsInChildren<trigger>(true)) t.reset();
		_gamedata.current_hangar = _gamedata.previous_hangar = inside_hangar = s.restart_point;
		// Bit 0 of restart_verse makes the broom face the -1 way.
		_gamedata.current_verse = (s.restart_verse & 1) != 0 ? -1 : 1;
		bubble = -1;
		// The broom lands only when the saved restart point names an existing hangar.
		if(s.restart_point < hangars.Count) land_at(hangars[s.restart_point].position);
		new_tile_set = s.restart_tileset;
		change_tile_set();
		moments.Clear();
		_gamedata.time_machine_time = 0;
		oxygen = 1;
		distance = 0;
		rewind_time = -1;
		in_water = false;
		oxy.turn_off();
		hud.retry_ask_off();
		hud.pay_ask_off();
		hud.set_timewarp(0);
	}

	void land_at(Vector3 p) {
		// The broom keeps its own z; only x and y come from the target.
		p.z = get_plane_pos().z;
		ctl().land(p, _gamedata.current_verse);
		// Marking the broom as landed stops stage_update from treating the next frame as a
		// take-off.
		last_plane_state = 3;
	}

	public void land_bubble(Transform b) {
		for(int i = 0; i < bubbles.Length; i++)
			if(bubbles[i].transform == b) bubble = i;
		land_at(b.position);
	}

	int hangar_at(Vector3 p) {
		for(int i = 0; i < hangars.Count; i++) {
			Transform t = hangars[i];
			// The hangar's box is half its scale on each side. For example, hangar 1 at (4, 0)
			// with scale (3, 2) spans x 2.5–5.5 and y -1–1, in world coordinates.
			if(Mathf.Abs(p.x - t.position.x) < t.localScale.x / 2 && Mathf.Abs(p.y - t.position.y) < t.localScale.y / 2)
				return i;
		}
		return -1;
	}

	void land_hangar(int h) {
		bubble = -1;
		land_at(hangars[h].position);
		_gamedata.previous_hangar = _gamedata.current_hangar;
		_gamedata.current_hangar = h;
		// The last hangar ends the stage. An owned checkpoint becomes the restart point, and an
		// unowned one opens the pay question.
		if(h == hangars.Count - 1)
			stage_end();
		else if(_gamedata.checkpoint_owned(get_checkpoint_id(h)))
			set_restart(h);
		else
			hud.pay_ask_on();
	}

	void set_restart(int h) {
		stage_data s = cur_stage();
		s.restart_point = (byte)h;
		// The tile set is stored too, so a retry from here starts with the same tiles.
		s.restart_tileset = tile_set;
		_gamedata.save();
	}

	// The landed checkpoint becomes owned (a coin or a video paid for it) and the restart point.
	public void checkpoint_by_video() {
		cur_stage().checkpoints_mask |= (ushort)(1 << get_checkpoint_id(get_landed_hangar()));
		// Counts across all stages, kept in game_data.
		_gamedata.total_owned_checkpoints++;
		set_restart(get_landed_hangar());
		hud.pay_ask_off();
	}

	bool solid(Vector3 p) {
		napsmap m = get_map();
		if(m.get_tiles() == null) return false;
		Vector3 l = m.transform.InverseTransformPoint(p);
		// Map-local x and y become a column and row with the map centred. Column is x/tileWidth +
		// width/2 and row is height/2 - y/tileHeight. On a 64 by 16 map of 1-unit tiles, (-24, 0)
		// gives column 8, row 8. With no tiles, nothing is solid.
		return (m.get_tile_at(Mathf.FloorToInt(l.x / m.tileWidth + m.tilemapWidth / 2f), Mathf.FloorToInt(m.tilemapHeight / 2f - l.y / m.tileHeight), 0) & napsmap.T_MASK) != 0;
	}

	void crash() {
		// State 999 stops control and the stage checks. The retry count is saved before the dialog
		// opens.
		game_state = 999;
		cur_stage().retries++;
		_gamedata.total_retries++;
		_gamedata.save();
		if(!can_rewind())
			hud.ShowTip(0);
		hud.retry_ask_on();
	}

	void stage_update() {
		check_time -= Time.deltaTime;
		if(check_time <= 0) {
			// Video availability is checked every 2 s, even while crashed or paused.
			check_time = 2;
			get_jukebox().check_availability();
		}
		if(rewind_time >= 0) {
			// A running rewind takes over the whole frame.
			rewind();
			return;
		}
		if(game_state != 1 || paused) return;
		float dt = Time.deltaTime;
		stage_data s = cur_stage();
		int ps = get_plane_state();
		Vector3 p = get_plane_pos();
		// On leaving a landing, the bubble is dropped and the pay question closes.
		if(ps != 3 && last_plane_state == 3) {
			bubble = -1;
			hud.pay_ask_off();
		}
		last_plane_state = ps;
		if(ps == 3 && bubble >= 0) land_at(bubbles[bubble].transform.position);
		distance += get_speed() * dt;
		_gamedata.total_broom_used += get_speed() * dt;
		int h = hangar_at(p);
		// A landing happens only on entering a new hangar while flying. Without inside_hangar, the
		// broom would land again on every frame it stays inside.
		if(h >= 0 && h != inside_hangar && ps != 3) land_hangar(h);
		inside_hangar = h;
		// land_hangar may have ended the stage, and then the rest is skipped.
		if(game_state != 1) return;

		bool w = false;
		foreach(water_surface ws in waters)
			if(Mathf.Abs(p.x - ws.transform.position.x) < ws.transform.localScale.x / 2 && Mathf.Abs(p.y - ws.transform.position.y) < ws.transform.localScale.y / 2)
				w = true;
		if(w != in_water) {
			in_water = w;
			if(w) oxy.turn_on(); else oxy.turn_off();
		}
		// In water, oxygen drains over 10 s with the air item and over 5 s without. Out of water
		// it refills at 1 per second. A half-full bar without air lasts 2.5 s.
		oxygen = Mathf.Clamp01(oxygen + (w ? -dt / (_gamedata.air != 0 ? 10f : 5f) : dt));
		// The broom crashes on empty oxygen, or on a solid tile while it isn't landed.
		if(oxygen <= 0 || (ps != 3 && solid(p))) {
			crash();
			return;
		}

		// The time machine keeps the last 3 s.
		play_time += dt;
		time_moment t = new time_moment();
		t.pos = p;
		t.rot = get_plane().rotation;
		t.time = play_time;
		t.oxy_value = oxygen;
		t.tmp_coins_collected = s.tmp_coins_collected;
		t.tmp_mails_collected = s.tmp_mails_delivered;
		t.tmp_keys_collected = s.tmp_keys_collected;
		t.verse = (short)_gamedata.current_verse;
		t.plane_state = (short)ps;
		t.landed_hangar = (short)_gamedata.current_hangar;
		t.landed_parent = (short)bubble;
		t.tileset = (short)tile_set;
		t.flight = ctl().get_flight();
		moments.Add(t);
		while(play_time - moments[0].time > 3) moments.RemoveAt(0);
		// The kept span is what can_rewind compares with 1.25 s.
		_gamedata.time_machine_time = play_time - moments[0].time;
		if(can_rewind()) hud.hourglass_on(); else hud.hourglass_off();
	}

	// An hourglass is held and enough time is kept to rewind.
	bool can_rewind() { return _gamedata.hourglasses > 0 && _gamedata.time_machine_time >= 1.25f; }

	// The plane runs back through the moments for a second behind the time warp, then the oldest is restored.
	void rewind() {
		rewind_time += Time.deltaTime;
		float f = Mathf.Clamp01(rewind_time);
		// The warp rises and falls as sin(f·3.14), peaking at half a second.
		hud.set_timewarp(Mathf.Sin(f * 3.14f));
		// The index runs from the newest moment to the oldest. With 180 moments, f 0.5 picks index
		// 89.
		time_moment m = moments[(int)((moments.Count - 1) * (1 - f))];
		get_plane().position = m.pos;
		get_plane().rotation = m.rot;
		// The run's state is restored only once the full second has passed.
		if(f < 1) return;
		stage_data s = cur_stage();
		s.tmp_coins_collected = m.tmp_coins_collected;
		s.tmp_mails_delivered = m.tmp_mails_collected;
		s.tmp_keys_collected = m.tmp_keys_collected;
		reset_pickups(s);
		oxygen = m.oxy_value;
		_gamedata.current_verse = m.verse;
		_gamedata.current_hangar = m.landed_hangar;
		bubble = m.landed_parent;
		if(m.tileset != tile_set) {
			new_tile_set = m.tileset;
			change_tile_set();
		}
		// place zeroes the flight values, then set_flight brings back the ones recorded with the
		// moment.
		ctl().place(m.pos, 0, 0, m.plane_state);
		ctl().set_flight(m.flight);
		last_plane_state = m.plane_state;
		// The recomputed hangar stops an immediate re-landing in the hangar the broom was restored
		// into.
		inside_hangar = hangar_at(m.pos);
		moments.Clear();
		_gamedata.time_machine_time = 0;
		hud.set_timewarp(0);
		rewind_time = -1;
		game_state = 1;
	}

	public void _change_tile_set(int t) {
		// Only the pending set and the teleport HUD change here. The tiles change when
		// change_tile_set runs.
		new_tile_set = t;
		hud.teleport_on();
	}
	public void change_tile_set() {
		tile_set = new_tile_set;
		get_map().assign_tiles(tile_set);
		get_map().create_sky(tile_set);
	}
	public void teleport_to() { GameObject.Find("camera").GetComponent<_camera>().set_pos(get_plane_pos()); }

	// The last hangar: stars, coins to the wallet, the next stage opened; a finished world opens the next one.
	void stage_end() {
		stage_data s = cur_stage();
		level_data l = _gamedata.levels[_gamedata.current_level];
		int star_bits = 1;
		// Only delivered mails count toward the star, and all of them are needed: with 2 mails the
		// mask must be 3.
		if(s.mails_delivered == (1 << mails.Length) - 1) star_bits |= 2;
		// Coins carried this try count toward the coin star.
		if((s.coins_collected | s.tmp_coins_collected) == (1 << coins.Length) - 1) star_bits |= 4;
		s.stars = (byte)((byte)s.stars | star_bits);
		_gamedata.stars = game_data.bits((byte)s.stars);
		// Coins are paid only for coins newly found. For example, saved 0b001 and carried 0b011
		// pay one coin.
		_gamedata.coins += game_data.bits(s.tmp_coins_collected & ~s.coins_collected);
		s.coins_collected |= s.tmp_coins_collected;
		s.keys_collected |= s.tmp_keys_collected;
		hud.coins_assign();
		bool first = s.completed == 0, opened = false, all = true;
		s.completed = 1;
		s.restart_point = 0;
		s.restart_tileset = 0;
		// The next stage opens and is marked new, unless this is the level's last stage.
		if(_gamedata.current_stage < l.stages.Length - 1 && l.stages[_gamedata.current_stage + 1].locked != 0) {
			l.stages[_gamedata.current_stage + 1].locked = 0;
			l.stages[_gamedata.current_stage + 1].newstage = true;
		}
		foreach(stage_data d in l.stages)
			if(d.completed == 0) all = false;
		// The next world opens only when every stage here is completed and the total stars reach
		// its access_stars.
		if(all && _gamedata.current_level < _gamedata.levels.Length - 1) {
			level_data n = _gamedata.levels[_gamedata.current_level + 1];
			if(n.locked != 0 && _gamedata.count_stars() >= n.access_stars) {
				n.locked = 0;
				n.stages[0].locked = 0;
				n.stages[0].newstage = true;
				opened = true;
			}
		}
		_gamedata.save();
		// The world results show when the whole world is done, and either this stage was completed
		// for the first time or the next world just opened.
		if(all && (first || opened)) {
			game_state = 12;
			hud.results_on();
		} else {
			game_state = 11;
			hud.stage_results_on();
		}
	}

	bool stage_button(int id, int data) {
		switch(id) {
		case 26:
			hud.tip_off();
			// Retry begins a new try from the saved restart point.
			game_state = 1;
			stage_begin();
			hud.taptap_on();
			taptap = true;
			break;
		case 30:
			hud.restart_ask_off();
			hud.tip_off();
			// Restarting clears the restart point, so the stage starts again from hangar 0.
			cur_stage().restart_point = 0;
			cur_stage().restart_tileset = 0;
			start_stage(_gamedata.current_level, _gamedata.current_stage);
			break;
		case 33:
			// A rewind needs an hourglass and at least 1.25 s kept. No rewind may be running, and
			// the stage must be either playing unpaused or crashed. State 999 keeps control still
			// while stage_update rewinds.
			if(can_rewind() && rewind_time < 0 && (game_state == 1 && !paused || game_state == 999)) {
				_gamedata.hourglasses--;
				_gamedata.save();
				hud.retry_ask_off();
				hud.tip_off();
				game_state = 999;
				rewind_time = 0;
			}
			break;
		case 34:
			get_jukebox().play_video(gameObject, -1, 1);
			break;
		case 35:
			// One coin buys the landed checkpoint, unless it is already owned.
			if(_gamedata.coins > 0 && !_gamedata.checkpoint_owned(get_checkpoint_id(get_landed_hangar()))) {
				_gamedata.coins--;
				hud.spend_coin(1);
				checkpoint_by_video();
			}
			break;
		case 36:
			get_jukebox().play_video(gameObject, -1, 2);
			break;
		default:
			return false;
		}
		return true;
	}

	// The store, the rewarded videos and the music of the object "game".
	// skus: coins 25, 50, 100, 500; hourglasses 25, 50, 100, 500; no_ads, magnet, compass, chest, enemy, air.
	private bool music_paused;

	void start_store() {
		ad_billing b = GetComponent<ad_billing>();
		foreach(string s in skus)
			b.addProduct(s);
		b.init_store(billing_key);
	}

	// Button 50: the packs can be bought again, the items once.
	void buy_product(int index) {
		// Indices 0–7 are the packs and are bought as consumables. The rest are bought once.
		if(index < 8)
			GetComponent<ad_billing>().purchase_consumable(skus[index]);
		else
			GetComponent<ad_billing>().purchase(skus[index]);
	}

	void store_loaded(List<GoogleProductTemplate> list) {
		_gamedata.products_list = list;
		// Each one-time item (index 8 on) is queried for an existing purchase.
		for(int i = 8; i < skus.Length; i++)
			GetComponent<ad_billing>().is_purchased(skus[i]);
	}

	void purchased(string sku) {
		int i = System.Array.IndexOf(skus, sku);
		int[] pack = {25, 50, 100, 500};
		// A sku that isn't in skus is ignored.
		if(i < 0)
			return;
		if(i < 4) _gamedata.coins += pack[i];
		else if(i < 8) _gamedata.hourglasses += pack[i - 4];
		else if(i == 8) _gamedata.no_ads = 1;
		else if(i == 9) _gamedata.magnet = 1;
		else if(i == 10) _gamedata.compass = 1;
		else if(i == 11) _gamedata.chest = 1;
		else if(i == 12) _gamedata.enemy = 1;
		else if(i == 13) _gamedata.air = 1;
		_gamedata.save();
	}

	void purchased_true(string sku) { purchased(sku); }

	void purchase_failed() { hud.refresh(); }

	// ctx 1: an hourglass; ctx 2: the landed checkpoint.
	void video_completed(int ctx) {
		if(ctx == 1) {
			_gamedata.hourglasses++;
			_gamedata.save();
		}
		if(ctx == 2)
			checkpoint_by_video();
		hud.refresh();
	}

	void video_failed(int ctx) { hud.refresh(); }

	// A video may tell its start twice: the music stays paused until it ends.
	void music_stop() {
		AudioSource a = GetComponent<AudioSource>();
		// |= keeps the flag set when a second stop finds the music already stopped.
		music_paused |= a.isPlaying;
		a.Stop();
	}

	void music_play() {
		if(music_paused)
			GetComponent<AudioSource>().Play();
		music_paused = false;
	}
}
