/*
 * A stage coin that spins while a stage is playing and unpaused, and is drawn dimmed once found.
 * With the magnet it drifts toward the broom, and it reports its id to game when the broom reaches
 * it. game.reset_pickups sets the id and the collected flag on every try. Whichever of Start or
 * reset runs first records the start position that later resets return to.
 */
using UnityEngine;

public class CoinPickup : MonoBehaviour {

	/// <summary>
	/// Stays -1 until game.reset_pickups calls set_id.
	/// </summary>
	private int id = -1;

	private bool first_time = true;

	private game _game;
	private game_data _gamedata;

	public bool collected;

	private float angle;

	private Vector3 start_pos;
	private Vector3 spd_pos;

	public void set_id (int _id) {
		id = _id;
	}

	void Start () {
		GameObject g = GameObject.Find("game");
		if (g) {
			_game = g.GetComponent<game>();
		}
		_gamedata = game_data.Instance();
		if (first_time) {
			start_pos = transform.localPosition;
		}
		first_time = false;
	}

	/// <summary>
	/// cl tells whether the coin is already saved or carried this try.
	/// </summary>
	public void reset (bool cl) {
		if (first_time) {
			start_pos = transform.localPosition;
		}
		transform.localPosition = start_pos;
		collected = cl;
		first_time = false;
	}

	void Update () {
		if (_game == null) return;
		bool playing = (_game.get_game_state() == 1) && (! _game.get_paused());
		// The angle is held at 0 whenever play stops, so the spin restarts from facing front.
		angle = playing ? angle + Time.deltaTime * 250.0f : 0.0f;
		transform.localRotation = Quaternion.Euler(0.0f, angle, 0.0f);

		// Coins found in an earlier try stay greyed.
		GetComponent<Renderer>().material.color = collected ? new Color(0.5f, 0.5f, 0.5f, 0.25f) : new Color(1.0f, 1.0f, 1.0f, 1.0f);
		if (collected || ! playing) return;

		Vector3 pp = _game.get_plane_pos();
		pp.z = 0;
		Vector3 this_pos = transform.localPosition;
		this_pos.z = 0;
		// Within 3 units with the magnet, each axis eases toward the broom over 0.25 s, capped at
		// 500 units/s.
		if (_gamedata.magnet != 0 && Vector3.Distance(pp, this_pos) < 3.0f) {
			this_pos.x = Mathf.SmoothDamp(this_pos.x, pp.x, ref spd_pos.x, 0.25f, 500.0f);
			this_pos.y = Mathf.SmoothDamp(this_pos.y, pp.y, ref spd_pos.y, 0.25f, 500.0f);
			this_pos.z = transform.localPosition.z;
			transform.localPosition = this_pos;
		}

		// The hit box is the coin's scale on each side. At scale 1 the broom must be within 1 unit
		// on both axes.
		if (Mathf.Abs(pp.x - transform.position.x) < transform.localScale.x && Mathf.Abs(pp.y - transform.position.y) < transform.localScale.y) {
			_game.coin_collect(id);
			Transform t = Instantiate(_game.ptc_stars_prefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as Transform;
			t.transform.localPosition = transform.position;
			t.gameObject.name = "ptc";
			collected = true;
			// Returning to the start position undoes any magnet drift.
			transform.localPosition = start_pos;
		}
	}
}
