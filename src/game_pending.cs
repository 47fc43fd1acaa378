using UnityEngine;
// TEMPORARY placeholders so the build holds while game_stage.cs / game_store.cs are written.
// Whoever writes the real member in game_stage.cs or game_store.cs DELETES its line here.
public partial class game {
	void show_achievements() { }
	public int get_checkpoint_id(int hangar) { return hangar; }
	public void cutscene_off() { }
}
