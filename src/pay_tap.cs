/*
 * Slides this object toward y = -2 while the game reports plane state 3 at speed 0.5 or less, and
 * toward y = -8 otherwise, smoothed by SmoothDamp.
 */
using UnityEngine;

public class pay_tap : MonoBehaviour {
	private game _game;
	private game_data _gamedata;
	
	private float dest_pos = -8;
	private float spd_y;
	
	// Use this for initialization
	void Start () {
		_game = GameObject.Find("game").GetComponent<game>();
		_gamedata = game_data.Instance();
		
		transform.localPosition = new Vector3(0,0,dest_pos);
	}
	
	// Update is called once per frame
	void Update () {
		if(_game.get_plane_state() == 3 && _game.get_speed() <= 0.5f)
		{
			dest_pos = Mathf.SmoothDamp(dest_pos, -2,ref spd_y,0.25f,500);
		}
		else
		{
			dest_pos = Mathf.SmoothDamp(dest_pos,-8,ref spd_y,0.25f,500);
		}
		
		transform.localPosition = new Vector3(0,dest_pos,-20);
	}
}
