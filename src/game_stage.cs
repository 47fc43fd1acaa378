using UnityEngine;
using System.Collections.Generic;

// The stage's run: pickups, landing and checkpoints, crash and retry, time machine, water, tile sets, stage end.
public partial class game {
	private control _plane;
	private mail[] mails = new mail[0];
	private CoinPickup[] coins = new CoinPickup[0];
	private key[] keys = new key[0];
	private land_bubble[] bubbles = new land_bubble[0];
	private water_surface[] waters = new water_surface[0];
	private List<Transform> hangars = new List<Transform>();
	private List<time_moment> moments = new List<time_moment>();
	private float oxygen = 1, distance, play_time, rewind_time = -1, check_time;
	private int tile_set, new_tile_set, inside_hangar, bubble = -1, last_plane_state = 3;
	private bool in_water;

	control ctl() {
		if(!_plane) _plane = GameObject.Find("plane").GetComponent<control>();
		return _plane;
	}
	stage_data cur_stage() { return _gamedata.levels[_gamedata.current_level].stages[_gamedata.current_stage]; }
	static int bits(int m) { int n = 0; for(; m != 0; m >>= 1) n += m & 1; return n; }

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

	public void mail_collect(int id) { cur_stage().tmp_mails_delivered |= (ushort)(1 << id); }
	public void coin_collect(int id) { cur_stage().tmp_coins_collected |= (ushort)(1 << id); }
	public void key_collect(int id) {
		cur_stage().tmp_keys_collected |= (ushort)(1 << id);
		hud.key_on();
	}
	public void mail_delivery() {
		stage_data s = cur_stage();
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
		mails = m.GetComponentsInChildren<mail>(true);
		coins = m.GetComponentsInChildren<CoinPickup>(true);
		keys = m.GetComponentsInChildren<key>(true);
		bubbles = m.GetComponentsInChildren<land_bubble>(true);
		waters = m.GetComponentsInChildren<water_surface>(true);
		hangars.Clear();
		for(int i = 0; i < m.childCount; i++)
			if(m.GetChild(i).name.Contains("hangar")) hangars.Add(m.GetChild(i));
		_gamedata.num_mails = mails.Length;
		_gamedata.num_coins = coins.Length;
		_gamedata.stars = bits((byte)s.stars);
		s.tmp_mails_delivered = s.tmp_coins_collected = s.tmp_keys_collected = 0;
		reset_pickups(s);
		foreach(mailbox b in m.GetComponentsInChildren<mailbox>(true)) b.reset();
		foreach(land_bubble b in bubbles) b.reset();
		foreach(trigger t in m.GetComponentsInChildren<trigger>(true)) t.reset();
		_gamedata.current_hangar = _gamedata.previous_hangar = inside_hangar = s.restart_point;
		_gamedata.current_verse = (s.restart_verse & 1) != 0 ? -1 : 1;
		bubble = -1;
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
		p.z = get_plane_pos().z;
		ctl().land(p, _gamedata.current_verse);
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
		s.restart_tileset = tile_set;
		_gamedata.save();
	}

	// The landed checkpoint becomes owned (a coin or a video paid for it) and the restart point.
	public void checkpoint_by_video() {
		cur_stage().checkpoints_mask |= (ushort)(1 << get_checkpoint_id(get_landed_hangar()));
		_gamedata.total_owned_checkpoints++;
		set_restart(get_landed_hangar());
		hud.pay_ask_off();
	}

	bool solid(Vector3 p) {
		napsmap m = get_map();
		if(m.get_tiles() == null) return false;
		Vector3 l = m.transform.InverseTransformPoint(p);
		return (m.get_tile_at(Mathf.FloorToInt(l.x / m.tileWidth + m.tilemapWidth / 2f), Mathf.FloorToInt(m.tilemapHeight / 2f - l.y / m.tileHeight), 0) & napsmap.T_MASK) != 0;
	}

	void crash() {
		game_state = 999;
		cur_stage().retries++;
		_gamedata.total_retries++;
		_gamedata.save();
		if(_gamedata.hourglasses <= 0 || _gamedata.time_machine_time < 1.25f)
			hud.ShowTip(0);
		hud.retry_ask_on();
	}

	void stage_update() {
		check_time -= Time.deltaTime;
		if(check_time <= 0) {
			check_time = 2;
			get_jukebox().check_availability();
		}
		if(rewind_time >= 0) {
			rewind();
			return;
		}
		if(game_state != 1 || paused) return;
		float dt = Time.deltaTime;
		stage_data s = cur_stage();
		int ps = get_plane_state();
		Vector3 p = get_plane_pos();
		if(ps != 3 && last_plane_state == 3) {
			bubble = -1;
			hud.pay_ask_off();
		}
		last_plane_state = ps;
		if(ps == 3 && bubble >= 0) land_at(bubbles[bubble].transform.position);
		distance += get_speed() * dt;
		int h = hangar_at(p);
		if(h >= 0 && h != inside_hangar && ps != 3) land_hangar(h);
		inside_hangar = h;
		if(game_state != 1) return;

		bool w = false;
		foreach(water_surface ws in waters)
			if(Mathf.Abs(p.x - ws.transform.position.x) < ws.transform.localScale.x / 2 && Mathf.Abs(p.y - ws.transform.position.y) < ws.transform.localScale.y / 2)
				w = true;
		if(w != in_water) {
			in_water = w;
			if(w) oxy.turn_on(); else oxy.turn_off();
		}
		oxygen = Mathf.Clamp01(oxygen + (w ? -dt / (_gamedata.air != 0 ? 10f : 5f) : dt));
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
		moments.Add(t);
		while(play_time - moments[0].time > 3) moments.RemoveAt(0);
		_gamedata.time_machine_time = play_time - moments[0].time;
	}

	// The plane runs back through the moments for a second behind the time warp, then the oldest is restored.
	void rewind() {
		rewind_time += Time.deltaTime;
		float f = Mathf.Clamp01(rewind_time);
		hud.set_timewarp(Mathf.Sin(f * 3.14f));
		time_moment m = moments[(int)((moments.Count - 1) * (1 - f))];
		get_plane().position = m.pos;
		get_plane().rotation = m.rot;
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
		Vector3 r = m.rot * Vector3.right;
		ctl().place(m.pos, Mathf.Atan2(r.y, r.x * m.verse) * Mathf.Rad2Deg, m.plane_state == 3 ? 0 : ctl().GetComponent<plane_parameters>().max_spd, m.plane_state);
		last_plane_state = m.plane_state;
		inside_hangar = hangar_at(m.pos);
		moments.Clear();
		_gamedata.time_machine_time = 0;
		hud.set_timewarp(0);
		rewind_time = -1;
		game_state = 1;
	}

	public void _change_tile_set(int t) {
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
		int st = 1;
		if(s.mails_delivered == (1 << mails.Length) - 1) st |= 2;
		if((s.coins_collected | s.tmp_coins_collected) == (1 << coins.Length) - 1) st |= 4;
		s.stars = (byte)((byte)s.stars | st);
		_gamedata.stars = bits((byte)s.stars);
		_gamedata.coins += bits(s.tmp_coins_collected & ~s.coins_collected);
		s.coins_collected |= s.tmp_coins_collected;
		s.keys_collected |= s.tmp_keys_collected;
		hud.coins_assign();
		bool first = s.completed == 0, opened = false, all = true;
		s.completed = 1;
		s.restart_point = 0;
		s.restart_tileset = 0;
		if(_gamedata.current_stage < l.stages.Length - 1 && l.stages[_gamedata.current_stage + 1].locked != 0) {
			l.stages[_gamedata.current_stage + 1].locked = 0;
			l.stages[_gamedata.current_stage + 1].newstage = true;
		}
		foreach(stage_data d in l.stages)
			if(d.completed == 0) all = false;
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
			game_state = 1;
			stage_begin();
			hud.taptap_on();
			taptap = true;
			break;
		case 30:
			hud.restart_ask_off();
			hud.tip_off();
			cur_stage().restart_point = 0;
			cur_stage().restart_tileset = 0;
			start_stage(_gamedata.current_level, _gamedata.current_stage);
			break;
		case 33:
			if(_gamedata.hourglasses > 0 && _gamedata.time_machine_time >= 1.25f && rewind_time < 0) {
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
}
