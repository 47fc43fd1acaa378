/*
 * Makes a bubble wobble in scale every frame and, while the game state is 1, detects when the
 * plane enters it and reports that landing to the game once. A landing starts a 5-second timer
 * that runs down only while the plane state is not 3. When the timer expires, reset clears landed
 * so the bubble can be landed on again. The bubble's alpha follows the timer.
 */
using UnityEngine;

public class land_bubble : MonoBehaviour {
	
	Vector3 scale;
	Vector3 pos;
	game _game;
	game_data _gamedata;

	bool landed;
	float landout_timer;
	dynamic_object dob;
	// Use this for initialization
	void Start () {
		scale = transform.localScale;
		pos = transform.localPosition;
		GameObject game_object = GameObject.Find ("game");
		if (game_object) {
						_game = game_object.GetComponent<game> ();
				}
		
		_gamedata = game_data.Instance ();
		dob = gameObject.GetComponent<dynamic_object>();
	}

	public void reset()
	{
		landed = false;
		landout_timer = 0.0f;
	}

	// Update is called once per frame
	void Update () {
		
		if (_game == null)
			return;

		// With a dynamic_object attached, pos follows it and this script leaves localPosition
		// alone; without one, pos stays at the start position and the bubble bobs around it.
		if (dob != null) {
			pos = dob.get_position ();
		}

		if (_game.get_plane_state () != 3 && landout_timer > 0.0f) {
			landout_timer -= Time.deltaTime;
			if (landout_timer <= 0.0f)
			{
				reset ();
			}
		}

		if (dob == null) {
			transform.localPosition = new Vector3 (pos.x + Mathf.Sin (Time.realtimeSinceStartup * 5.1f) * 0.0125f,
		                                       pos.y + Mathf.Cos (Time.realtimeSinceStartup * 3.7f) * 0.125f, pos.z);
		}

		transform.localScale = new Vector3 (scale.x + Mathf.Sin (Time.realtimeSinceStartup * 15.1f) * 0.125f, 
		                                    scale.y + Mathf.Cos (Time.realtimeSinceStartup * 13.7f) * 0.125f, 1);

		Vector3 pl_pos = new Vector3 (0, 0, 0);
		if (_game != null) 
		{
			pl_pos = _game.get_plane_real_pos ();
		}

		if (_game != null && _game.get_game_state () == 1)
		{
			if (!landed)
			{
				// The hit box is half the stored local scale on each axis, centred on the bubble's
				// world position and tested against the plane's real position.
				if (Mathf.Abs (pl_pos.x - transform.position.x) < scale.x/2)
				{
					if (Mathf.Abs (pl_pos.y - transform.position.y) < scale.y/2)
					{
						// LANDED !!!
						landed = true;
						if (_game != null)
						{
							_game.land_bubble (transform);
						}
						
						landout_timer = 5.0f;
					}
				}
			}
		}
		

		// Alpha is 1 minus sin(timer/5*3.14): a timer of 5 gives about 1, 2.5 gives about 0 and 0
		// gives 1, so the bubble fades out and back over the 5 seconds.
		GetComponent<Renderer> ().material.color = new Color (1f, 1f, 1f, 1f - Mathf.Sin (landout_timer / 5.0f * 3.14f));
	}
}
