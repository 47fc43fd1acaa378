using UnityEngine;
using System.Collections.Generic;

// The game's hub on the object "game": states, the stage's run, the menus and the store's answers.
public partial class game : MonoBehaviour {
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
	public string[] skus;
	public string billing_key = "YOUR_BILLING_KEY";

	private game_data _gamedata;
	private HudOverlay hud;
	private int game_state = 0; // 0 title, 10 menu, 1 playing, 999 crashed, 11 stage results, 12 world results
	private bool paused = false;
	private bool taptap = false;
	private int buy_level;
	private Transform stage_obj;

	void Start () {
		_gamedata = game_data.Instance();
		hud = GameObject.Find("hud").GetComponent<HudOverlay>();
		// The scene's levels and stages give game_data their names and the levels' settings.
		for(int l = 0; l < levels.Length; l++) {
			level lv = levels[l].GetComponent<level>();
			level_data ld = _gamedata.levels[l];
			ld.name = levels[l].name;
			ld.access_stars = (ushort)lv.access_stars;
			ld.cost = (ushort)lv.cost;
			if(_gamedata.first_time)
				ld.locked = (ushort)(lv.locked ? 1 : 0);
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

	public void startup() {
		game_state = 10;
		paused = false;
		hud.keys_on();
		hud.level_selection_on();
		hud.complete_stage();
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
		for(int l = 0; l < levels.Length; l++)
			for(int s = 0; s < levels[l].childCount; s++)
				levels[l].GetChild(s).gameObject.SetActive(l == lv && s == st);
		stage_obj = levels[lv].GetChild(st);
		hud.keys_off();
		stage_begin();
		hud.stage_name_on();
		hud.taptap_on();
		taptap = true;
		if(lv == 0 && st < 8)
			hud.tutorial_popup_on(_gamedata.get_string("str_tut_" + st.ToString()));
		_gamedata.zaki_can_move = false;
	}

	void pause_menu(bool on) {
		paused = on;
		if(on) hud.keys_on(); else hud.keys_off();
	}

	bool hud_open(string child) {
		return hud.transform.FindChild(child).gameObject.activeSelf;
	}

	void Update () {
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
			hud.restart_ask_on();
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
				hud.complete_stage();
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

	public int get_checkpoint_id(int hangar) { return hangar; }

	public void cutscene_off() { }

	// Once per link, a visit earns 25 coins.
	void reward_link(string url, int bit) {
		Application.OpenURL(url);
		if((_gamedata.rewards & bit) == 0) {
			_gamedata.rewards |= bit;
			_gamedata.coins += 25;
			_gamedata.save();
		}
	}

	void init_language_strings(int n) { game_data.Instance().init_language_strings(n); }
	void add_language_string(string[] s) { game_data.Instance().add_language_string(s); }
}
