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
	private int game_state = 0;
	private bool paused = false;

	public int get_game_state() { return game_state; }
	public bool get_paused() { return paused; }
	public HudOverlay get_hud() { return hud; }
	public video_jukebox get_jukebox() { return GetComponent<video_jukebox>(); }
	public void startup() { }
	public napsmap get_map() { return null; }
	public Transform get_level_map() { return null; }
	public Transform get_plane() { return null; }
	public Vector3 get_plane_pos() { return Vector3.zero; }
	public Vector3 get_plane_real_pos() { return Vector3.zero; }
	public int get_plane_state() { return 0; }
	public float get_speed() { return 0; }
	public float get_oxy_value() { return 1; }
	public float get_distance() { return 0; }
	public void add_wind(Vector2 w) { }
	public int get_n_coins() { return 0; }
	public Transform get_coin(int i) { return null; }
	public int get_n_mails() { return 0; }
	public Transform get_mail(int i) { return null; }
	public Transform get_key() { return null; }
	public void mail_collect(int id) { }
	public void mail_delivery() { }
	public void key_collect(int id) { }
	public void coin_collect(int id) { }
	public void get_free_hourglass() { }
	public void land_bubble(Transform b) { }
	public int get_landed_hangar() { return 0; }
	public int get_checkpoint_id(int hangar) { return hangar; }
	public void _change_tile_set(int t) { }
	public void change_tile_set() { }
	public void teleport_to() { }
	public void cutscene_off() { }

	void init_language_strings(int n) { _gamedata = game_data.Instance(); _gamedata.init_language_strings(n); }
	void add_language_string(string[] s) { game_data.Instance().add_language_string(s); }
}
