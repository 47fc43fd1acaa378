/*
 * Keeps one level panel in step with game_data every frame. Children of tab whose names contain
 * "stage" and that carry a stageframe are numbered in child order. That number is the stage index
 * for every game_data lookup, for the button's function_id (100 plus the index) and for
 * get_stage_position. Update pushes lock state, stars, alpha, the current marker and the button
 * texture into each stageframe. While the level is locked, it also shows the stars and coins
 * needed, with a pulsing glow during a promotion. Start looks up tab, name, the lock labels and
 * glow, so it must run before Update or get_stage_position use them.
 */
using System;
using UnityEngine;

public class levelframe : MonoBehaviour {
	
	game _game;
	game_data _gamedata;

	//References
	Transform tab;
	TextMesh name;
	Transform lock_stars;
	Transform lock_coins;
	Transform glow;
	bool initialized;
	public int level_id;

	static int[] levs = new int[]{2, 0, 1, 2, 3};
	// Use this for initialization
	void Start () {
		_game = GameObject.Find("game").GetComponent<game>();

		_gamedata = game_data.Instance();

		tab = transform.FindChild("tab");
		name = tab.transform.FindChild("name").gameObject.GetComponent<TextMesh>();

		lock_stars = tab.transform.FindChild("stars_need");
		lock_coins = tab.transform.FindChild("coins_need");
		glow = lock_coins.FindChild ("glow");
		glow.gameObject.SetActive (false);

	}

	/// <summary>
	/// Returns the x position of the st-th stage, counted the same way Update counts them, times
	/// tab's x scale; e.g. st 1 gives the second matching child. Returns 0 when tab has not been
	/// found yet or st is past the last stage.
	/// </summary>
	public float get_stage_position(int st)
	{
		int num = 0;

		if (tab != null) {
						for (int i = 0; i < tab.childCount; i++) {
								if (!tab.transform.GetChild (i).gameObject.name.Contains ("stage"))
										continue;

								stageframe sf = tab.transform.GetChild (i).gameObject.GetComponent<stageframe> ();
						
								if (sf == null)
										continue;

								if (num == st)
										return sf.transform.localPosition.x * tab.transform.localScale.x;
								num++;
								
						}
				}
		return 0;
	}

	// Update is called once per frame
	void Update () {
		int num = 0;
		for (int i = 0; i < tab.childCount; i++)
		{
			if (!tab.transform.GetChild(i).gameObject.name.Contains("stage"))
				continue;
			
			stageframe sf = tab.transform.GetChild(i).gameObject.GetComponent<stageframe>();
			
			if (sf == null)
				continue;

			// A new-stage flag is consumed once: the stage gets enter 1 and the HUD arrow, then
			// the flag is cleared so later frames do not repeat it.
			if(_gamedata.get_new_stage(level_id, num))
			{
				sf.enter = 1;
				_game.get_hud().stage_arrow_on(sf.transform);
				_gamedata.clear_new_stage(level_id, num);
			}

			sf.locked = (_gamedata.get_stage_locked(level_id, num))?true:false;
			sf.lv_locked = (_gamedata.get_locked(level_id) != 0)?true:false;
			sf.stars_mask = _gamedata.get_stars_mask(level_id, num);

			// Only the first three stages get stage_state 1.
			sf.stage_state = (num < 3)?1:0;
			sf.id = num;
			sf.lv_id = level_id;
		
			// Alpha checks get_locked == 1, while texture and working check != 0, so any other
			// nonzero value gives full alpha but a locked, non-working button. current is only
			// refreshed in the unlocked branch and keeps its last value while the level is locked.
			if(_gamedata.get_locked(level_id) == 1)
			{
				sf.alpha = 0.25f;
				tab.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,0.5f);
			}else
			{
				sf.alpha = 1;
				sf.current = (_gamedata.current_level == level_id && _gamedata.current_stage == num)?true:false;
				tab.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1f);
			}
			if(_gamedata.get_locked(level_id) != 0)
			{
				sf.transform.FindChild("button").gameObject.GetComponent<floating_button>().texture_id = 28;
			}else
			{
				if(_gamedata.get_stage_locked(level_id, num))
				{
					// Locked stages use texture 28 when the stage index is 7 or level_id is 0 or
					// below, and 31 otherwise; open stages use 20.
					sf.transform.FindChild("button").gameObject.GetComponent<floating_button>().texture_id = (num == 7 || level_id <= 0)?28:31;
				}else
				{
					sf.transform.FindChild("button").gameObject.GetComponent<floating_button>().texture_id = 20;
					
				}
			}
			if(_gamedata.get_locked(level_id) != 0)
			{
				sf.transform.FindChild("button").gameObject.GetComponent<floating_button>().working = false;
			}else
			{
				
				sf.transform.FindChild("button").gameObject.GetComponent<floating_button>().working = true;
			}
			sf.transform.FindChild("button").gameObject.GetComponent<floating_button>().function_id = 100 + num;

			sf.transform.FindChild("button").gameObject.GetComponent<floating_button>().data = level_id;

			num++;
			// tab is re-activated inside the loop, so this happens only when at least one stage
			// child matches.
			gameObject.transform.FindChild("tab").gameObject.SetActive(true);
		}

		name.text = _gamedata.get_name(level_id);
		if (_gamedata.get_locked(level_id) != 0)
		{


			lock_stars.gameObject.SetActive(true);
			lock_coins.gameObject.SetActive(true);

			lock_coins.FindChild ("num").gameObject.GetComponent<TextMesh> ().text = _gamedata.get_coins_needed (level_id).ToString ();
			lock_stars.FindChild ("num").gameObject.GetComponent<TextMesh> ().text = _gamedata.get_stars_needed (level_id).ToString ();

			// Glow is cleared unless a promotion runs for the level after the current one; then it is
			// switched on and pulses.
			bool promo = _gamedata.promo_time > 0 && _gamedata.current_level + 1 == level_id;
			if (glow.gameObject.activeSelf && !promo) 
			{
				glow.gameObject.SetActive (false);
			}

			// On the frame promo starts, glow is only switched on. Pulsing begins the next frame
			// with alpha sin(t*5)*0.5+0.5, ranging from 0 to 1 with one cycle about every 1.26
			// seconds.
			if (promo) {
						if (!glow.gameObject.activeSelf) {
								glow.gameObject.SetActive (true);
						} else {
								glow.GetComponent<Renderer> ().material.color = new Color (1, 1, 1, Mathf.Sin (Time.realtimeSinceStartup * 5) * 0.5f + 0.5f);			
						}
				}

			// The lock buttons carry level_id as data, so a press on them identifies which level
			// it is for.
			lock_coins.gameObject.GetComponent<floating_button>().data = level_id;
			lock_stars.gameObject.GetComponent<floating_button>().data = level_id;
		}
		else
		{
			// glow sits under lock_coins, so hiding lock_coins also hides glow without changing
			// glow's own active flag.
			lock_stars.gameObject.SetActive(false);
			lock_coins.gameObject.SetActive(false);
		}

	}
}
