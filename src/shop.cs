/*
 * Keeps the shop buttons in step with saved game data. Start looks up nine floating_button
 * children by name, so every named child must exist. Update then locks the no-ads button and the
 * five item buttons whenever the matching game_data counter is nonzero.
 */
using UnityEngine;

public class shop : MonoBehaviour {
	private floating_button noads;
	private floating_button coins25;
	private floating_button coins50;
	private floating_button coins100;
	
	private floating_button magnet;
	private floating_button compass;
	private floating_button chest;
	private floating_button enemy;
	private floating_button air;
	
	private game_data _gamedata;
	
	void Start () {
		coins25 = transform.FindChild("25coins").gameObject.GetComponent<floating_button>();
		coins50 = transform.FindChild("50coins").gameObject.GetComponent<floating_button>();
		coins100 = transform.FindChild("100coins").gameObject.GetComponent<floating_button>();
		noads = transform.FindChild("noads").gameObject.GetComponent<floating_button>();

		magnet = transform.FindChild("magnet").gameObject.GetComponent<floating_button>();
		compass = transform.FindChild("compass").gameObject.GetComponent<floating_button>();
		chest = transform.FindChild("chest").gameObject.GetComponent<floating_button>();
		enemy = transform.FindChild("enemy").gameObject.GetComponent<floating_button>();
		air = transform.FindChild("air").gameObject.GetComponent<floating_button>();
		
		_gamedata = game_data.Instance();
	}
	
	// Update is called once per frame
	void Update () {
		// Locks are recomputed every frame, so a change in game_data shows on the next frame. The
		// three coin buttons are never locked here.
		noads.locked = _gamedata.no_ads != 0 ? true : false;
		magnet.locked = _gamedata.magnet != 0 ? true : false;
		compass.locked = _gamedata.compass != 0 ? true : false;
		chest.locked = _gamedata.chest != 0 ? true : false;
		enemy.locked = _gamedata.enemy != 0 ? true : false;
		air.locked = _gamedata.air != 0 ? true : false;
	}
}
