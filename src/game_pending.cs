using UnityEngine;
// TEMPORARY placeholders so the build holds while game_stage.cs / game_store.cs are written.
// Whoever writes the real member in game_stage.cs or game_store.cs DELETES its line here.
public partial class game {
	void stage_begin() { }
	void stage_update() { }
	bool stage_button(int id, int data) { return false; }
	void start_store() { }
	void buy_product(int index) { }
	void show_achievements() { }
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
}
