/*
 * Drives the game's heads-up display and its menus and prompts, all of which are child objects of
 * this component's transform. Start looks up and caches every child by name, so it must run before
 * any other method here is called, and it lines the counters and buttons up against the left and
 * right screen edges in world units. Other game code switches panels on and off through the public
 * on/off methods, and several of these lock or unlock the level selection to block input while a
 * prompt is open. Update runs the timed effects: the stage-title and cutscene fades, the teleport
 * wipe, the compass and the pay prompt's buttons, and it slides the prompts in or out. LateUpdate
 * then slides the counters and refreshes their numbers and the small coin and mail icons from bit
 * masks.
 */
using UnityEngine;

/// <summary>
/// Every Transform field below is a child of this object, found by name in Start.
/// </summary>
public class HudOverlay: MonoBehaviour {
	private game _game;
	private Transform camera;
	private Transform map;
	private Transform distance;
	private Transform retries;
	private Transform retry_ask;
	private Transform exit_ask;
	private Transform tip_ask;
	private Transform pay_ask;
	private Transform tip;
	private Transform tip_first;
	private Transform buy_ask;
	private Transform restart_ask;
	private Transform taptap;
	private Transform black_a;
	private Transform black_b;
	private Transform cblack_a;
	private Transform cblack_b;
	private Transform broom;
	private TextMesh g_distance;
	private TextMesh g_retries;
	private TextMesh g_stars;
	private TextMesh g_coins;
	private Transform timewarp;
	private game_data _gamedata;
	private Transform coins;
	private Transform stars;
	private Transform compass;
	private Transform hourglass;
	private Transform hourglass_offline;
	private Transform mails_delivered;
	private Transform coins_found;
	private Transform enemy;
	private Transform air;
	private Transform compass_pin;
	private Transform compass_b;
	private Transform magnet;
	private Transform chest;
	private Transform key;
	private Transform pause;
	private Transform hiscores_table;
	private Transform hiscores;
	private Transform cup;
	private Transform levels;
	private Transform achievements;
	private Transform restart;
	private Transform moreapps;
	private Transform facebook;
	private Transform stage_arrow;
	private Transform results;
	public Transform carnival_prefab;
	private Transform carnival_obj;
	private Transform stage_results;
	private Transform level_selection;
	private Transform shop_show;
	private Transform mails;
	private Transform shop;
	/// <summary>
	/// Set once Update has configured the pay prompt's buy and free buttons, so that work runs once
	/// and not every frame. pay_ask_on, pay_ask_off and refresh clear it to make the next Update
	/// configure them again.
	/// </summary>
	public bool button_set;
	/// <summary>
	/// ta_vel, ra_vel, pa_vel and ex_vel hold the SmoothDamp velocities for the vertical slide of
	/// the tip, retry, pay and exit prompts in Update.
	/// </summary>
	private float ta_vel;
	private float ra_vel;
	private float pa_vel;
	private float ex_vel;
	private float lv_vel;
	private Transform tutorial_popup;
	private Transform witch;
	private TextMesh stage_name;
	private TextMesh stage_name_s;
	private TextMesh world_name;
	private TextMesh world_name_s;
	/// <summary>
	/// Target angle for the compass pin, its smoothed current angle, and the SmoothDamp velocity
	/// that carries one toward the other.
	/// </summary>
	private float dest_compass_angle;
	private float compass_angle;
	private float compass_angle_spd;
	/// <summary>
	/// Six icons each for coins and mails, taken from the children of the coins and mails objects
	/// in Start; LateUpdate shows as many of them as there are collected items.
	/// </summary>
	private Transform[] small_coins;
	private Transform[] small_mails;
	/// <summary>
	/// teleport_time counts down from 1 to 0 at 4 units per second, so a wipe lasts about 0.25
	/// seconds. teleport_change ensures the tile set switch happens only once, at the midpoint.
	/// </summary>
	private float teleport_time;
	private bool teleport_change;
	private Transform teleport;

	/// <summary>
	/// Randomized in Start; video_counter is decremented by the pay prompt logic and hvideo_counter
	/// by retry_ask_on.
	/// </summary>
	int video_counter = 2;
	int hvideo_counter = 2;
	/// <summary>
	/// World x of the right screen edge at mid-height; the teleport wipe uses it for its width and
	/// positions.
	/// </summary>
	private float screen_width;

	/// <summary>
	/// Runs from 1 down to 0 over four seconds while the stage title is shown; see Update.
	/// </summary>
	private float stage_name_timer;

	/// <summary>
	/// cutscene_timer counts real seconds left in a cutscene; cutscene_fade_timer runs from 1 down
	/// to 0 over cutscene_time seconds during the final second.
	/// </summary>
	private float cutscene_timer;
	private float cutscene_time = 1f;
	private float cutscene_fade_timer;

	/// <summary>
	/// Remembers which prompt the restart prompt covered (0 none, 1 pay, 2 retry), so
	/// restart_ask_off can reopen it.
	/// </summary>
	private int restart_back_to;
	// Use this for initialization
	void Start() {
		// Random.value lies in 0..1 inclusive, so this gives 2, 3 or 4, and 5 only when the value
		// is exactly 1. The next line gives 2, and 3 only in that same case.
		video_counter = 2+(int)(Random.value*3f);
		hvideo_counter = 2+(int)(Random.value*1f);
		// Velocity slots for the SmoothDamp calls in LateUpdate, which uses indices 1 through 6.
		acc_dt = new float[16];
		// Scene-wide lookups by object name; every later call on _game depends on this one
		// succeeding.
		_game = GameObject.Find("game").GetComponent<game>();
		camera = GameObject.Find("camera").transform;
		small_coins = new Transform[6];
		small_mails = new Transform[6];
		// FindChild only searches direct children, so these names must match children of this
		// object exactly.
		stage_name = transform.FindChild("stage_name").gameObject.GetComponent<TextMesh>();
		stage_name_s = transform.FindChild("stage_name_s").gameObject.GetComponent<TextMesh>();
		world_name = transform.FindChild("world_name").gameObject.GetComponent<TextMesh>();
		world_name_s = transform.FindChild("world_name_s").gameObject.GetComponent<TextMesh>();
		timewarp = transform.FindChild("timewarp");
		hourglass = transform.FindChild("hourglass");
		hourglass_offline = transform.FindChild("hourglass_off");
		enemy = transform.FindChild("enemy");
		air = transform.FindChild("air");
		compass = transform.FindChild("compass");
		compass_b = transform.FindChild("compass_b");
		compass_pin = compass_b.transform.FindChild("compass_pin");
		magnet = transform.FindChild("magnet");
		chest = transform.FindChild("chest");
		broom = transform.FindChild("broom");
		black_a = transform.FindChild("black_a");
		black_b = transform.FindChild("black_b");
		cblack_a = transform.FindChild("cblack_a");
		cblack_b = transform.FindChild("cblack_b");
		taptap = transform.FindChild("taptap");
		tutorial_popup = transform.FindChild("tut_popup");
		results = transform.FindChild("end_results");
		stage_results = transform.FindChild("stage_results");
		shop_show = transform.FindChild("shop_show");
		retry_ask = transform.FindChild("retry_ask");
		exit_ask = transform.FindChild("exit_ask");
		tip_ask = transform.FindChild("tip_ask");
		pay_ask = transform.FindChild("pay_ask");
		buy_ask = transform.FindChild("buy_ask");
		restart_ask = transform.FindChild("restart_ask");
		pause = transform.FindChild("pause");
		levels = transform.FindChild("levels");
		shop = transform.FindChild("shop");
		tip = transform.FindChild("tip");
		tip_first = transform.FindChild("tip_first");
		cup = transform.FindChild("cup");
		hiscores = transform.FindChild("hiscores");
		achievements = transform.FindChild("achievements");
		restart = transform.FindChild("restart");
		moreapps = transform.FindChild("moreapps");
		facebook = transform.FindChild("facebook");
		hiscores_table = transform.FindChild("hiscoretable");
		map = transform.FindChild("map");
		teleport = transform.FindChild("teleport");
		teleport_time = 0f;
		// The teleport wipe stays hidden until teleport_on starts it.
		teleport.gameObject.SetActive(false);
		level_selection = transform.FindChild("level_selection");
		coins = transform.FindChild("coins");
		mails = transform.FindChild("mails");
		mails_delivered = transform.FindChild("mails_delivered");
		coins_found = transform.FindChild("coins_found");
		witch = level_selection.transform.FindChild("witch");
		stage_arrow = level_selection.transform.FindChild("arrow");
		
		// For slot i, the loop scans every child of coins and keeps the last one whose name
		// contains "coin" followed by i. It hides that child until LateUpdate counts collected
		// coins. The mail loop below works the same way.
		for(int i=0; i<6; i++) {
			for(int a=0; a<coins.transform.childCount; a++) {		
				string child_name = "coin"+i.ToString();
				if(coins.transform.GetChild(a).gameObject.name.Contains(child_name)) {
					small_coins[i] = coins.transform.GetChild(a);
					small_coins[i].GetComponent<Renderer>().enabled = false;
				}
			}
		}
		for(int i=0; i<6; i++) {
			for(int a=0; a<mails.transform.childCount; a++) {		
				string child_name = "mail"+i.ToString();
				if(mails.transform.GetChild(a).gameObject.name.Contains(child_name)) {
					small_mails[i] = mails.transform.GetChild(a);
					small_mails[i].GetComponent<Renderer>().enabled = false;
				}
			}
		}
		key = transform.FindChild("key");
		stars = transform.FindChild("stars");
		g_stars = stars.transform.FindChild("num").gameObject.GetComponent<TextMesh>();
		distance = transform.FindChild("distance");
		g_distance = distance.transform.FindChild("num").gameObject.GetComponent<TextMesh>();
		retries = transform.FindChild("retries");
		g_retries = retries.transform.FindChild("num").gameObject.GetComponent<TextMesh>();
		g_coins = coins.transform.FindChild("num").gameObject.GetComponent<TextMesh>();
		// The prompts start hidden; Update slides any prompt that isn't active down to y -8.
		exit_ask.gameObject.SetActive(false);
		retry_ask.gameObject.SetActive(false);
		tip_ask.gameObject.SetActive(false);
		pay_ask.gameObject.SetActive(false);
		_gamedata = game_data.Instance();
		
		// Converts the right screen edge at mid-height into world space; d.x is that edge's x, and
		// the right-hand items sit 0.7 units inside it.
		Vector3 d = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height/2,0));
		Vector3 p = distance.localPosition;
		float right_margin = 0.7f;
		p.x = d.x-right_margin;
		distance.localPosition = p;
		p = retries.localPosition;
		p.x = d.x-right_margin;
		retries.localPosition = p;
		p = stars.localPosition;
		p.x = d.x-right_margin;
		stars.localPosition = p;
		// Stored as the resting x for the right-side counters that LateUpdate slides in and out.
		right_pos = p.x;
		p = hourglass.localPosition;
		p.x = d.x-right_margin;
		hourglass.localPosition = p;
		p = hourglass_offline.localPosition;
		p.x = d.x-right_margin;
		hourglass_offline.localPosition = p;
		p = mails_delivered.localPosition;
		p.x = d.x-right_margin;
		mails_delivered.localPosition = p;
		p = key.localPosition;
		p.x = d.x-right_margin;
		key.localPosition = p;

		float left_margin = 0.7f;
		// Same conversion for the left screen edge; the left-hand items sit 0.7 units inside it.
		d = Camera.main.ScreenToWorldPoint(new Vector3(0,Screen.height/2,0));
		p = coins.localPosition;
		p.x = d.x+left_margin;
		coins.localPosition = p;
		p = coins_found.localPosition;
		p.x = d.x+left_margin;
		coins_found.localPosition = p;

		// Resting x for coins_found, which LateUpdate slides off to the left.
		left_pos = p.x;
		// The button row reuses the pause button's y and z and steps 1.3 units right per button.
		// Levels lands at +1.3, shop at +2.6, hiscores at +3.9 and achievements at +5.2. With ads,
		// moreapps takes +6.5, facebook +7.8 and restart +9.1. Without ads, facebook and restart
		// shift down one slot to +6.5 and +7.8.
		p = pause.localPosition;
		p.x = d.x+left_margin;
		pause.localPosition = p;
		float button_spacing = 1.3f;
		p.x+=button_spacing;
		levels.localPosition = p;
		p.x+=button_spacing;
		shop.localPosition = p;
		p.x+=button_spacing;
		hiscores.localPosition = p;
		p.x+=button_spacing;
		achievements.localPosition = p;
		p.x+=button_spacing;
		if(_gamedata.ads_enabled) {
			moreapps.localPosition = p;
			p.x+=button_spacing;
		}else {
			moreapps.gameObject.SetActive(false);
		}
		facebook.localPosition = p;
		p.x+=button_spacing;
		restart.localPosition = p;
		p = compass.localPosition;
		p.x = d.x+left_margin;
		compass.localPosition = p;
		p = enemy.localPosition;
		p.x = d.x+left_margin;
		enemy.localPosition = p;
		p = air.localPosition;
		p.x = d.x+left_margin;
		air.localPosition = p;
		p = magnet.localPosition;
		p.x = d.x+left_margin;
		magnet.localPosition = p;
		p = chest.localPosition;
		p.x = d.x+left_margin;
		chest.localPosition = p;
		
		// The mails counter sits one unit further inside the right margin than the other
		// right-side items.
		d = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height/2,0));
		p = mails.localPosition;
		p.x = d.x-1f-right_margin;
		mails.localPosition = p;
		d = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height/2,0));
		screen_width = d.x;
		// The title and cutscene bars stay hidden until stage_name_on or cutscene_on shows them.
		black_a.gameObject.SetActive(false);
		black_b.gameObject.SetActive(false);
		cblack_a.gameObject.SetActive(false);
		cblack_b.gameObject.SetActive(false);
	}
	/// <summary>
	/// True while the level selection is locked, and also during the short lock_time grace that
	/// restart_ask_off and buy_ask_off set after unlocking it.
	/// </summary>
	public bool get_locked_level_selection() {
		return level_selection.gameObject.GetComponent<levelselection>().locked || level_selection.gameObject.GetComponent<levelselection>().lock_time>0f? true: false;
	}
	
	/// <summary>
	/// Converts a world point into the level selection's local space. Update places the witch there
	/// each frame, 0.4 units higher and at z -5, with no smoothing.
	/// </summary>
	public void set_witch_pos(Vector3 p) {
		witch_dest_pos = level_selection.transform.InverseTransformPoint(p);
	}
	public Transform get_map() {
		return map;
	}
	
	/// <summary>
	/// Alpha a tints the overlay; at zero or below, the renderer is switched off entirely rather
	/// than drawn fully transparent.
	/// </summary>
	public void set_timewarp(float a) {
		timewarp.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, a);
		if(a<=0f) {
			timewarp.GetComponent<Renderer>().enabled = false;
		}else {
			timewarp.GetComponent<Renderer>().enabled = true;
		}
	}
	
	public void enemy_on() {
		enemy.gameObject.SetActive(true);
	}
	public void enemy_off() {
		enemy.gameObject.SetActive(false);
	}
	
	
	public void ShowAir() {
		air.gameObject.SetActive(true);
	}
	public void air_off() {
		air.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the count as collected over total; for example, 2 of 5 reads "2/5".
	/// </summary>
	public void mails_delivered_on() {
		mails_delivered.gameObject.SetActive(true);
		mails_delivered.transform.FindChild("num").gameObject.GetComponent<TextMesh>().text = _gamedata.stage_mails_collected().ToString()+"/"+_gamedata.num_mails.ToString();
	}
	public void mails_delivered_off() {
		mails_delivered.gameObject.SetActive(false);
	}
	
	public void coins_found_on() {
		coins_found.gameObject.SetActive(true);
		coins_found.transform.FindChild("num").gameObject.GetComponent<TextMesh>().text = _gamedata.stage_coins_collected().ToString()+"/"+_gamedata.num_coins.ToString();
	}
	public void coins_found_off() {
		coins_found.gameObject.SetActive(false);
	}

	public void hourglass_on() {
		hourglass.gameObject.SetActive(true);
	}
	public void hourglass_off() {
		hourglass.gameObject.SetActive(false);
	}

	public void magnet_on() {
		magnet.gameObject.SetActive(true);
	}
	public void magnet_off() {
		magnet.gameObject.SetActive(false);
	}
	
	public void compass_on() {
		compass.gameObject.SetActive(true);
	}
	public void compass_off() {
		compass.gameObject.SetActive(false);
	}
	
	public void compass_b_on() {
		compass_b.gameObject.SetActive(true);
	}
	public void compass_b_off() {
		compass_b.gameObject.SetActive(false);
	}
	
	public void chest_on() {
		chest.gameObject.SetActive(true);
	}
	public void chest_off() {
		chest.gameObject.SetActive(false);
	}

	/// <summary>
	/// -1 means no tip is current; tip_off and tip_first_off reset it to -1. retry_ask_on treats
	/// the value 0 specially.
	/// </summary>
	public int current_tip = -1;
	/// <summary>
	/// The object is activated before set_tip, so the tip component is active when it receives the
	/// index.
	/// </summary>
	public void ShowTip(int _t) {
		tip.gameObject.SetActive(true);
		tip.gameObject.GetComponent<tip>().set_tip(_t);
	}
	/// <summary>
	/// Closing the tip also closes the tip prompt.
	/// </summary>
	public void tip_off() {
		tip.gameObject.GetComponent<tip>().reset();
		tip.gameObject.SetActive(false);
		tip_ask_off();
		current_tip = -1;
	}
	
	public void tip_first_on() {
		tip_first.gameObject.SetActive(true);
		tip_first.gameObject.GetComponent<tip>().set_tip(255);
		// Resets the tutorial child every time the first tip is shown.
		tip_first.transform.FindChild("tut").gameObject.GetComponent<change_tut>().reset();
	}
	public void tip_first_off() {
		tip_first.gameObject.SetActive(false);
		current_tip = -1;
	}

	
	/// <summary>
	/// Makes both bars fully opaque and starts the timer at 1 so that Update can fade them. The
	/// world label shows the stage as one-based: level 2, stage 0 reads "World 2-1".
	/// </summary>
	public void stage_name_on() {
		black_a.gameObject.SetActive(true);
		black_b.gameObject.SetActive(true);
		black_a.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 1f);
		black_b.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 1f);
		stage_name_timer = 1f;

		stage_name.gameObject.SetActive(true);
		stage_name_s.gameObject.SetActive(true);
		world_name.gameObject.SetActive(true);
		world_name_s.gameObject.SetActive(true);
		TextMesh t_m = stage_name.gameObject.GetComponent<TextMesh>();
		string t = _gamedata.get_stage_name();
		stage_name_s.gameObject.GetComponent<TextMesh>().text = t;
		t_m.text = t;
		world_name.gameObject.GetComponent<TextMesh>().text = "World "+_gamedata.current_level.ToString()+"-"+(_gamedata.current_stage+1).ToString();
		world_name_s.gameObject.GetComponent<TextMesh>().text = "World "+_gamedata.current_level.ToString()+"-"+(_gamedata.current_stage+1).ToString();
	}

	/// <summary>
	/// Besides hiding the title, this sets zaki_can_move back to true. Whatever ends the title card
	/// (the timer, taptap_off or keys_on) therefore also releases movement.
	/// </summary>
	public void stage_name_off() {
		stage_name_timer = 0f;
		
		stage_name.gameObject.SetActive(false);
		stage_name_s.gameObject.SetActive(false);
		world_name.gameObject.SetActive(false);
		world_name_s.gameObject.SetActive(false);
		black_a.gameObject.SetActive(false);
		black_b.gameObject.SetActive(false);
		_gamedata.zaki_can_move = true;
	}

	public Transform get_coins() {
		return coins;
	}

	/// <summary>
	/// A cutscene counts as running until both its timer and its fade have reached zero.
	/// </summary>
	public bool get_cutscene_on() {
		if(cutscene_timer>0f || cutscene_fade_timer>0f) return true;
		return false;
	}
	
	public int cutscene_verse;
	/// <summary>
	/// ctime is the cutscene's total length in seconds. The fade timer is primed at 1 but only
	/// starts draining once ctime has fallen to 1 second or less.
	/// </summary>
	public void cutscene_on(float ctime, int verse) {
		cblack_a.gameObject.SetActive(true);
		cblack_b.gameObject.SetActive(true);
		cblack_a.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 1f);
		cblack_b.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 1f);
		cutscene_fade_timer = 1f;
		cutscene_timer = ctime;
		cutscene_verse = verse;
	}
	
	/// <summary>
	/// Clears both timers, hides the bars, and tells the game the cutscene has ended; Update calls
	/// this when either timer runs out.
	/// </summary>
	public void cutscene_off() {
		cutscene_timer = 0f;
		cutscene_fade_timer = 0f;
		cblack_a.gameObject.SetActive(false);
		cblack_b.gameObject.SetActive(false);
		_game.cutscene_off();
	}
	
	public void key_on() {
		key.gameObject.SetActive(true);
	}
	public void key_off() {
		key.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Places the tap hint at x 5 when current_verse is positive, and at -5 otherwise.
	/// </summary>
	public void taptap_on() {
		taptap.gameObject.SetActive(true);
		Vector3 p = taptap.transform.localPosition;
		if(_gamedata.current_verse>0)
			p.x = 5f;
		else
			p.x = -5f;
		taptap.transform.localPosition = p;
	}
	/// <summary>
	/// Hiding the tap hint also ends the stage title.
	/// </summary>
	public void taptap_off() {
		taptap.gameObject.SetActive(false);

		stage_name_off();
	}
	
	/// <summary>
	/// Picks a cell from a texture laid out in 2 columns by 4 rows, each cell 0.5 by 0.25. Stage 3
	/// gives column 1 and row 1, so the offset is (0.5, 1 - 0.5) = (0.5, 0.5). Stages 0 through 7
	/// each map to a different cell.
	/// </summary>
	public void tutorial_popup_on(string txt) {
		float px = Mathf.FloorToInt(_gamedata.current_stage%2f);
		float py = Mathf.FloorToInt(_gamedata.current_stage/2f);
		float px_pos = px*0.5f;
		float py_pos = 0.25f*py+0.25f;
		tutorial_popup.transform.FindChild("gfx").GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.5f, 0.25f);
		tutorial_popup.transform.FindChild("gfx").GetComponent<Renderer>().material.mainTextureOffset = new Vector2(px_pos, 1f-py_pos);
		tutorial_popup.transform.FindChild("text").gameObject.GetComponent<TextMesh>().text = txt;
		tutorial_popup.gameObject.SetActive(true);
	}
	public void tutorial_popup_off() {
		tutorial_popup.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Sends [level, stage] to every "init" receiver under stage_results. The object is activated
	/// first so that the broadcast reaches it.
	/// </summary>
	public void stage_results_on() {
		int[] p = new int[2];
		p[0] = _gamedata.current_level;
		p[1] = _gamedata.current_stage;
		
		stage_results.gameObject.SetActive(true);
		stage_results.gameObject.BroadcastMessage("init", p);
	}
	public void stage_results_off() {
		stage_results.gameObject.SetActive(false);
		stage_results.gameObject.GetComponent<stage_results>().clear();
	}
	
	/// <summary>
	/// Same init broadcast as the stage results, and the pause button is hidden. It also spawns the
	/// carnival prefab as a child at local z -30; results_off destroys it.
	/// </summary>
	public void results_on() {
		int[] p = new int[2];
		p[0] = _gamedata.current_level;
		p[1] = _gamedata.current_stage;
		
		results.gameObject.SetActive(true);
		results.gameObject.BroadcastMessage("init",p);
		
		pause.gameObject.SetActive(false);
		
		carnival_obj = Instantiate(carnival_prefab, new Vector3(0f, 0f, -30f), new Quaternion(0f, 0f, 0f, 0f)) as Transform;
		carnival_obj.transform.parent = transform;
		carnival_obj.transform.localPosition = new Vector3(0f, 0f, -30f);
	}
	/// <summary>
	/// Destroys the carnival instance if one exists, restores the pause button, and clears the end
	/// results.
	/// </summary>
	public void results_off() {
		if(carnival_obj!=null) {
			Destroy(carnival_obj.gameObject);
		}
		results.gameObject.SetActive(false);
		pause.gameObject.SetActive(true);
		results.gameObject.GetComponent<end_results>().clear();
	}

	public void force_tutorial() {
		level_selection.gameObject.GetComponent<levelselection>().force_pos(0f);
	}

	/// <summary>
	/// Scrolls the map to -13 per level step; with current_level 2, the position is -39.
	/// </summary>
	public void force_next_level() {
		level_selection.gameObject.GetComponent<levelselection>().force_pos((-13)*(_gamedata.current_level+1));
	}

	/// <summary>
	/// Asks the game data for the stage to show next within the current level, then scrolls the map
	/// to the negated position of that stage.
	/// </summary>
	public void complete_stage() {
		var nx = _gamedata.find_new_stage(_gamedata.current_level);
		float new_pos = level_selection.gameObject.GetComponent<levelselection>().get_stage_position(_gamedata.current_level, nx);
		level_selection.gameObject.GetComponent<levelselection>().force_pos(-new_pos);
	}
	/// <summary>
	/// Reparents the arrow under the given transform, so it follows that stage marker.
	/// </summary>
	public void stage_arrow_on(Transform pnt) {
		stage_arrow.transform.parent = pnt;
		stage_arrow.gameObject.SetActive(true);
	}

	public void stage_arrow_off() {
		stage_arrow.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Presses the levels button and opens the map. With docut, it plays the cutscene for the next
	/// level (current_level + 1); otherwise all_off is called. The shop is closed, since shop_on in
	/// turn closes this panel.
	/// </summary>
	public void level_selection_on(bool docut = false) {
		levels.gameObject.GetComponent<floating_button>().down = true;
		level_selection.gameObject.SetActive(true);
		if(docut) {
			level_selection.gameObject.GetComponent<levelselection>().start_cutscene(_gamedata.current_level+1);
		}else {
			level_selection.gameObject.GetComponent<levelselection>().all_off();
		}
		shop_off();
	}
	public void level_selection_off() {
		levels.gameObject.GetComponent<floating_button>().down = false;
		level_selection.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Clearing button_set makes the next Update reconfigure the buy and free buttons.
	/// </summary>
	public void pay_ask_on() {
		button_set = false;
		pay_ask.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Records which prompt is underneath; if both are open, retry wins because it is checked
	/// second. The map is locked while the prompt is open.
	/// </summary>
	public void restart_ask_on() {
		restart_back_to = 0;
		if(pay_ask.gameObject.activeSelf)
			restart_back_to = 1;
		if(retry_ask.gameObject.activeSelf)
			restart_back_to = 2;
		restart_ask.gameObject.SetActive(true);
		level_selection.gameObject.GetComponent<levelselection>().locked = true;
	}
	
	/// <summary>
	/// Reopens the prompt recorded by restart_ask_on. It then unlocks the map with a 0.25 second
	/// lock_time, so the tap that closed this prompt does not reach the map.
	/// </summary>
	public void restart_ask_off() {
		restart_ask.gameObject.SetActive(false);
		switch(restart_back_to) {
		case 1:
			pay_ask_on();
			break;
		case 2:
			retry_ask_on();
			break;
		}
		level_selection.gameObject.GetComponent<levelselection>().locked = false;
		level_selection.gameObject.GetComponent<levelselection>().lock_time = 0.25f;
		restart_back_to = 0;
	}
	
	public bool buy_ask_active = false;
	/// <summary>
	/// buy_ask_active mirrors the prompt's visibility for outside code, and the map stays locked
	/// while the prompt is open.
	/// </summary>
	public void buy_ask_on() {
		buy_ask_active = true;
		buy_ask.gameObject.SetActive(true);
		level_selection.gameObject.GetComponent<levelselection>().locked = true;
	}
	
	public void buy_ask_off() {
		buy_ask_active = false;
		buy_ask.gameObject.SetActive(false);
		level_selection.gameObject.GetComponent<levelselection>().locked = false;
		level_selection.gameObject.GetComponent<levelselection>().lock_time = 0.25f;
	}
	
	public void pay_ask_off() {
		button_set = false;
		pay_ask.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Re-running the open methods for a visible exit or retry prompt rebuilds their contents, and
	/// the pay buttons are queued for reconfiguration.
	/// </summary>
	public void refresh() {
		if(exit_ask.gameObject.activeSelf)
			exit_ask_on();
		if(retry_ask.gameObject.activeSelf)
			retry_ask_on();
		
		button_set = false;
	}
	
	public void exit_ask_off() {
		exit_ask.gameObject.SetActive(false);
	}
	/// <summary>
	/// The exit prompt refuses to open over the buy, pay or retry prompts.
	/// </summary>
	public void exit_ask_on() {
		if(buy_ask.gameObject.activeSelf)
			return;
		if(pay_ask.gameObject.activeSelf)
			return;
		if(retry_ask.gameObject.activeSelf)
			return;
		exit_ask.gameObject.SetActive(true);
	}
	
	public void retry_ask_off() {
		retry_ask.gameObject.SetActive(false);
	}
	/// <summary>
	/// With at least one hourglass and time_machine_time of at least 1.25, the hourglass option
	/// appears with its count, and the two buttons spread to x ±3. Otherwise, the hourglass option
	/// is hidden.
	/// </summary>
	public void retry_ask_on() {
		retry_ask.gameObject.SetActive(true);
		retry_ask.transform.FindChild("video_hourglass").gameObject.SetActive(false);
		if(_gamedata.hourglasses>0 && _gamedata.time_machine_time>=1.25f) {
			retry_ask.transform.FindChild("hourglass").gameObject.SetActive(true);
			retry_ask.transform.FindChild("hourglass").transform.FindChild("name").gameObject.GetComponent<TextMesh>().text = _gamedata.hourglasses.ToString();
			retry_ask.transform.FindChild("hourglass").transform.FindChild("name").transform.FindChild("name_s").gameObject.GetComponent<TextMesh>().text = _gamedata.hourglasses.ToString();

			retry_ask.transform.FindChild("restart").transform.localPosition = new Vector3(-3f, -3.25f, 0f);
			retry_ask.transform.FindChild("retry").transform.localPosition = new Vector3(3f, -3.25f, 0f);
		}else {
			retry_ask.transform.FindChild("hourglass").gameObject.SetActive(false);
			// Counts down only while tip 0 is current, and stops at zero.
			if(current_tip==0 && hvideo_counter>0)
				hvideo_counter--;

			// A video is offered only if the jukebox reports one is available, current_level is at
			// most 3, and count_stars is at most 18.
			bool vida = _game.get_jukebox().get_video_available();
			if(_gamedata.current_level>3 || _gamedata.count_stars()>18)
				vida = false;
			// When tip 0 is current and a video can be offered, the video hourglass appears as a
			// third option with the buttons at ±3, and hvideo_counter is set back to 4. In every
			// other case, the two remaining buttons close in to ±2.
			if(current_tip==0 && vida) {
				{
					hvideo_counter = 4;
					
					retry_ask.transform.FindChild("video_hourglass").gameObject.SetActive(true);
					retry_ask.transform.FindChild("restart").transform.localPosition = new Vector3(-3f, -3.25f, 0f);
					retry_ask.transform.FindChild("retry").transform.localPosition = new Vector3(3f, -3.25f, 0f);
				}
			}else {
				retry_ask.transform.FindChild("restart").transform.localPosition = new Vector3(-2f, -3.25f, 0f);
				retry_ask.transform.FindChild("retry").transform.localPosition = new Vector3(2f, -3.25f, 0f);
			}
		}
	}
	
	public void tip_ask_off() {
		tip_ask.gameObject.SetActive(false);
	}
	public void ShowTipPrompt() {
		tip_ask.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The shop and the level selection replace each other; opening one closes the other.
	/// </summary>
	public void shop_on() {
		level_selection_off();
		shop_show.gameObject.SetActive(true);
		shop.gameObject.GetComponent<floating_button>().down = true;
	}
	public void shop_off() {
		shop_show.gameObject.SetActive(false);
		shop.gameObject.GetComponent<floating_button>().down = false;
	}
	
	/// <summary>
	/// Closes the map, shows the cup and the score table, and broadcasts reset_pos through the
	/// table.
	/// </summary>
	public void hiscores_on() {
		level_selection_off();
		cup.gameObject.SetActive(true);
		hiscores_table.gameObject.SetActive(true);
		hiscores_table.gameObject.BroadcastMessage("reset_pos");
		hiscores.gameObject.GetComponent<floating_button>().down = true;
	}
	public void hiscores_off() {
		cup.gameObject.SetActive(false);
		hiscores_table.gameObject.SetActive(false);
		hiscores.gameObject.GetComponent<floating_button>().down = false;
	}

	/// <summary>
	/// Shows the button row, and moreapps only when ads are enabled. Each item indicator is shown
	/// when its game data field is nonzero. The compass background and stage title are hidden, the
	/// hourglass and collection counters appear, and any tip is closed.
	/// </summary>
	public void keys_on() {
		pause.transform.GetChild(0).gameObject.SetActive(true);
		levels.gameObject.SetActive(true);
		hiscores.gameObject.SetActive(true);
		shop.gameObject.SetActive(true);
		achievements.gameObject.SetActive(true);
		restart.gameObject.SetActive(true);
		if(_gamedata.ads_enabled) {
			moreapps.gameObject.SetActive(true);
		}
		facebook.gameObject.SetActive(true);
		
		if(_gamedata.magnet!=0)
			magnet_on();
		else
			magnet_off();
		if(_gamedata.compass!=0)
			compass_on();
		else
			compass_off();
		if(_gamedata.chest!=0)
			chest_on();
		else
			chest_off();
		if(_gamedata.enemy!=0)
			enemy_on();
		else
			enemy_off();
		if(_gamedata.air!=0)
			ShowAir();
		else
			air_off();
		compass_b_off();
		this.stage_name_off();
		hourglass_on();
		mails_delivered_on();
		coins_found_on();
		tip_ask_off();
		tip_off();
	}

	/// <summary>
	/// Hides the button row and closes every panel, prompt and indicator. The compass background is
	/// shown only if a compass is owned, and restart_back_to is cleared. buy_ask_off here also
	/// gives the map its 0.25 second lock_time.
	/// </summary>
	public void keys_off() {
		restart_back_to = 0;
		pause.transform.GetChild(0).gameObject.SetActive(false);
		pause.gameObject.GetComponent<floating_button>().down = false;
		levels.gameObject.SetActive(false);
		hiscores.gameObject.SetActive(false);
		shop.gameObject.SetActive(false);
		achievements.gameObject.SetActive(false);
		restart.gameObject.SetActive(false);
		moreapps.gameObject.SetActive(false);
		facebook.gameObject.SetActive(false);
		if(_gamedata.compass!=0)
			compass_b_on();
		else
			compass_b_off();
		level_selection_off();
		shop_off();
		hiscores_off();
		buy_ask_off();
		tip_off();
		tip_first_off();
		magnet_off();
		compass_off();
		chest_off();
		hourglass_off();
		enemy_off();
		air_off();
		mails_delivered_off();
		coins_found_off();
		exit_ask_off();
	}

	public float get_teleport_time() {
		return teleport_time;
	}
	public bool get_tip_lock() {
		return tip.gameObject.GetComponent<tip>().get_lock();
	}
	
	/// <summary>
	/// Starts the roughly 0.25 second wipe; Update switches the tile set once, at the midpoint.
	/// </summary>
	public void teleport_on() {
		teleport_change = false;
		teleport.gameObject.SetActive(true);
		teleport_time = 1f;
	}
	/// <summary>
	/// acc_dt is sized in Start. witch_dest_pos is set by set_witch_pos.
	/// </summary>
	float[] acc_dt;
	float c_spd;
	Vector3 witch_pos;
	Vector3 witch_dest_pos;
	Vector3 witch_pos_dmp;
	// Update is called once per frame
	void Update() {
		// Uses real time, so the pulse keeps running when game time is scaled. Alpha ranges from
		// 0.025 to 0.225.
		if(cup.gameObject.activeSelf) {
			cup.gameObject.GetComponent<Renderer>().material.color = new Color(1f,1f,1f, (Mathf.Sin(Time.realtimeSinceStartup*5f)*0.1f)+0.125f);
		}
		// Bit 1 of rewards hides the coin badge on the facebook button, and bit 2 hides the one on
		// the moreapps button.
		if((_gamedata.rewards&1)!=0) {
			facebook.FindChild("coin").gameObject.SetActive(false);
		}
		if((_gamedata.rewards&2)!=0) {
			moreapps.FindChild("coin").gameObject.SetActive(false);
		}
		// The _in flags are true when the counters should rest on screen. That happens outside
		// game state 1, or when paused. During unpaused play in state 1, the counters slide off.
		if(_game.get_game_state()!=1 || _game.get_paused()) {
			stars_in = true;
			coins_in = true;
			distance_in = true;
			retries_in = true;
			mails_in = true;

		}else {
			stars_in = false;
			coins_in = false;
			distance_in = false;
			retries_in = false;
			mails_in = false;
		}
		// The dimmed hourglass shows during state 1 when hourglasses are owned but
		// time_machine_time is below 1.25. It always shows in state 999 and is hidden in every
		// other state.
		if(_game.get_game_state()==1) {
			if(_gamedata.hourglasses>0) {
				if(_gamedata.time_machine_time>=1.25f) {
					hourglass_offline.gameObject.SetActive(false);
				}else {
					hourglass_offline.gameObject.SetActive(true);
				}
			}else {
				hourglass_offline.gameObject.SetActive(false);
			}
		}else 
		if(_game.get_game_state()==999) {
			hourglass_offline.gameObject.SetActive(true);
		}else {
			hourglass_offline.gameObject.SetActive(false);
		}
		if(hourglass.gameObject.activeSelf) {
			hourglass.transform.FindChild("num").gameObject.GetComponent<TextMesh>().text = _gamedata.hourglasses.ToString();
		}
		// While the retry prompt offers a usable hourglass, the top hourglass counter is hidden
		// and the prompt's own count is kept current.
		if(retry_ask.gameObject.activeSelf && _gamedata.hourglasses>0 && _gamedata.time_machine_time>=1.25f) {
			hourglass_off();
			retry_ask.transform.FindChild("hourglass").transform.FindChild("name").gameObject.GetComponent<TextMesh>().text = _gamedata.hourglasses.ToString();
			retry_ask.transform.FindChild("hourglass").transform.FindChild("name").transform.FindChild("name_s").gameObject.GetComponent<TextMesh>().text = _gamedata.hourglasses.ToString();
		}
		
		// The fade only happens in the cutscene's last second. While the fade timer is above 0.5
		// the bars are opaque; after that their alpha is sin(timer × 3.14), so a timer of 0.25
		// gives about 0.71. A positive fade_white freezes the fade.
		if(cutscene_timer>0f) {
			if(cutscene_timer<=1f && cutscene_fade_timer>0f) {
				float a = Mathf.Sin(cutscene_fade_timer*3.14f);
				if(cutscene_fade_timer>0.5f)
					a = 1f;
				cblack_a.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, a);
				cblack_b.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, a);
				a = Mathf.Sin(cutscene_fade_timer*3.14f);
				if(_gamedata.fade_white>0f)
					a = 0f;
				if(_gamedata.fade_white<=0f) {
					cutscene_fade_timer -= Time.deltaTime/cutscene_time;
					if(cutscene_fade_timer<=0f) {
						cutscene_off();
					}
				}
			}
			// Ends the cutscene when its time runs out, even if the fade has been frozen by
			// fade_white.
			cutscene_timer -= Time.deltaTime;
			if(cutscene_timer<=0f && cutscene_fade_timer>0f) {
				cutscene_off();
			}
		}
		// The timer drops from 1 to 0 over four seconds. The bars stay black for the first two
		// seconds and then fade out. The text alpha follows sin(timer × 3.14): near 0 at the
		// start, peaking at 1 after two seconds, and back to 0 at the end. The shadows use half
		// that alpha. A positive fade_white hides the text and freezes the timer.
		if(stage_name_timer>0f) {
			float a = Mathf.Sin(stage_name_timer*3.14f);
			if(stage_name_timer>0.5f)
				a = 1f;
			black_a.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, a);
			black_b.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, a);
			a = Mathf.Sin(stage_name_timer*3.14f);
			if(_gamedata.fade_white>0f)
				a = 0f;
			stage_name.color = new Color(1f,1f,1f, a);
			stage_name_s.color = new Color(0f,0f,0f,0.5f*a);
			world_name.color = new Color(1f,1f,1f, a);
			world_name_s.color = new Color(0f,0f,0f,0.5f*a);
			if(_gamedata.fade_white<=0f) {
				stage_name_timer -= Time.deltaTime/4f;
				if(stage_name_timer<=0f) {
					stage_name_off();
				}
			}
		}
		witch_pos = witch_dest_pos;
		witch_pos.y += 0.4f;
		witch_pos.z = -5f;
		witch.transform.localPosition = witch_pos;
		// In the first half, t rises from 0 to 1 and the bar widens from the left edge. With
		// screen_width 5 and teleport_time 0.75, t is 0.5, the scale is 20 and x is 5. In the
		// second half, the mirrored negative scale shrinks back to 0 as the bar moves to the right
		// edge.
		if(teleport_time>0f) {
			if(teleport_time>0.5f) {
				float t = (1f-teleport_time)*2f;
				teleport.transform.localScale = new Vector3(screen_width*8f*t, 10f, 1);
				teleport.transform.localPosition = new Vector3(-screen_width+screen_width*4f*t, 0f, -55f);
			}else {
				// The tile set change and the teleport run exactly once per wipe, at the moment
				// the bar is at full width.
				if(!teleport_change) {
					teleport_change = true;
					_game.change_tile_set();
					_game.teleport_to();
				}

				float t = (0.5f-teleport_time)*2f;
				teleport.transform.localScale = new Vector3(-screen_width*8f*(1f-t), 10f, 1);
				teleport.transform.localPosition = new Vector3(screen_width-screen_width*4f*(1f-t), 0f, -55f);
			}
			if(teleport_time>0f) {
				teleport_time-=Time.deltaTime*4f;
				// The timer is clamped at 0 and the wipe is hidden.
				if(teleport_time<=0f) {
					teleport_time = 0f;
					teleport.gameObject.SetActive(false);
				}
			}
		}
		// Finds the uncollected coin or mail nearest to the camera in the x-y plane. Each
		// candidate's direction is converted from radians to degrees and offset by 270, so a
		// target straight up gives 360, which the modulo below turns to 0. A target to the right
		// gives 270.
		if(compass_pin.gameObject.activeSelf) {
			int i;
			float mindist_coin = 99999f;
			float tmp_d = 0;
			float tmp_a = 0;
			int ncoins = _game.get_n_coins();
			Vector3 tp, cp;
			int nmails = _game.get_n_mails();
			Transform key = _game.get_key();

			cp = Camera.main.transform.position;
			cp.z = 0f;
			for(i=0; i<ncoins; i++) {
				Transform coin = _game.get_coin(i);
				if(coin!=null) {
					if(coin.gameObject.GetComponent<CoinPickup>().collected)
						continue;
					tp = coin.transform.position;
					tp.z = 0f;
					tmp_d = Vector3.Distance(tp, cp);
					if(tmp_d<mindist_coin) {
						mindist_coin = tmp_d;
						tmp_a = (Mathf.Atan2(tp.y-cp.y, tp.x-cp.x)*57.32484f)+90f+180f;
					}
				}
			}
			for(i=0; i<nmails; i++) {
				Transform mail = _game.get_mail(i);
				if(mail!=null) {
					if(mail.gameObject.GetComponent<mail>().collected)
						continue;
					tp = mail.transform.position;
					tp.z = 0f;
					tmp_d = Vector3.Distance(tp, cp);
					if(tmp_d<mindist_coin) {
						mindist_coin = tmp_d;
						tmp_a = (Mathf.Atan2(tp.y-cp.y, tp.x-cp.x)*57.32484f)+90f+180f;
					}
				}
			}
			// The pin fades with distance: 5 units gives 0.75, and 20 or more gives 0. With no
			// target left, the 99999 start value makes it invisible. fade_white dims it further,
			// and the background is drawn at half the pin's alpha.
			float ca = 1f-mindist_coin/20f;
			if(ca<0f)
				ca = 0f;
			else
			if(ca>1f)
				ca = 1f;

			ca *= 1f-_gamedata.fade_white;

			compass_b.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, ca/2f);
			compass_pin.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, ca);
			
			dest_compass_angle = tmp_a%360;
			compass_angle = Mathf.SmoothDamp(compass_angle, dest_compass_angle, ref compass_angle_spd, 0.1f, 500f);
			// A random offset of -5 to 0 degrees is added each frame as a wobble on the smoothed
			// angle.
			compass_pin.transform.localRotation = Quaternion.Euler(0f, 0f, compass_angle+(-1f+Random.value)*5f);
		}
		
		Vector3 temp_p = retry_ask.transform.localPosition;

		// This runs every frame, so it decides the pause button's visibility even after results_on
		// or results_off changes it. The button is hidden in states 11 and 12.
		if(_game.get_game_state()==11 || _game.get_game_state()==12) {
			pause.gameObject.SetActive(false);
		}else {
			pause.gameObject.SetActive(true);
		}
		// If the landed hangar's checkpoint is already owned, both buttons are hidden; because
		// button_set is left unchanged, this is checked again every frame. Otherwise, the buttons
		// are configured once per button_set cycle.
		if(pay_ask.gameObject.activeSelf) {
			if(_gamedata.checkpoint_owned(_game.get_checkpoint_id(_game.get_landed_hangar()))) {
				pay_ask.transform.FindChild("buy").gameObject.SetActive(false);
				pay_ask.transform.FindChild("free").gameObject.SetActive(false);

			}else
			if(_gamedata.coins<=0) {
				// With no coins, buy is locked. Free stays usable only when a video is available,
				// current_level is at most 3, and stars are below 18; when it is unusable, its
				// label is drawn at half alpha. video_counter drops, down to zero, only when the
				// landed hangar differs from the previous one.
				bool vida = _game.get_jukebox().get_video_available();
				if(_gamedata.current_level>3 || _gamedata.count_stars()>=18)
					vida = false;
				if(!button_set) {
					pay_ask.transform.FindChild("buy").gameObject.SetActive(true);
					pay_ask.transform.FindChild("free").gameObject.SetActive(true);
					if(_gamedata.previous_hangar!=_game.get_landed_hangar() && video_counter>0)
						video_counter--;
					
					pay_ask.transform.FindChild("buy").GetComponent<floating_button>().locked = true;
					pay_ask.transform.FindChild("free").GetComponent<floating_button>().locked = vida?false:true;
					pay_ask.transform.FindChild("free").FindChild("free").gameObject.GetComponent<TextMesh>().color = !vida?new Color(1f,1f,1f,0.5f):new Color(1f,1f,1f,1f);
					
				}
				button_set = true;
			}else {
				// With coins, buy is unlocked, and free follows the same video rule as above.
				bool vida = _game.get_jukebox().get_video_available();
				if(_gamedata.current_level>3 || _gamedata.count_stars()>=18)
					vida = false;
				if(!button_set) {
					pay_ask.transform.FindChild("buy").gameObject.SetActive(true);
					pay_ask.transform.FindChild("free").gameObject.SetActive(true);
					pay_ask.transform.FindChild("buy").GetComponent<floating_button>().locked = false;
					pay_ask.transform.FindChild("free").GetComponent<floating_button>().locked = vida?false:true;
					pay_ask.transform.FindChild("free").FindChild("free").gameObject.GetComponent<TextMesh>().color = !vida?new Color(1f,1f,1f,0.5f):new Color(1f,1f,1f,1f);
				}
				button_set = true;
			}
		}
		
		// Each of the four prompts slides toward y 0 while it is active, and toward -8 otherwise.
		// While the tip holds its lock, all four are pushed down, even if active.
		bool tip_locked = tip.gameObject.GetComponent<tip>().get_lock();
		if(retry_ask.gameObject.active && !tip_locked) {
			temp_p.y = Mathf.SmoothDamp(temp_p.y, 0f, ref ra_vel, 0.125f, 500f);
		}else {
			temp_p.y = Mathf.SmoothDamp(temp_p.y, -8f, ref ra_vel, 0.125f, 500f);
		}
		retry_ask.transform.localPosition = temp_p;
		
		temp_p = tip_ask.transform.localPosition;
		if(tip_ask.gameObject.active && !tip_locked) {
			temp_p.y = Mathf.SmoothDamp(temp_p.y, 0f, ref ta_vel, 0.125f, 500f);
		}else {
			temp_p.y = Mathf.SmoothDamp(temp_p.y, -8f, ref ta_vel, 0.125f, 500f);
		}
		tip_ask.transform.localPosition = temp_p;
		
		temp_p = pay_ask.transform.localPosition;
		if(pay_ask.gameObject.active && !tip_locked) {
			temp_p.y = Mathf.SmoothDamp(temp_p.y, 0f, ref pa_vel, 0.125f, 500f);
		}else {
			temp_p.y = Mathf.SmoothDamp(temp_p.y, -8f, ref pa_vel, 0.125f, 500f);
		}
		pay_ask.transform.localPosition = temp_p;
		
		temp_p = exit_ask.transform.localPosition;
		if(exit_ask.gameObject.active && !tip_locked) {
			temp_p.y = Mathf.SmoothDamp(temp_p.y, 0f, ref ex_vel, 0.125f, 500f);
		}else {
			temp_p.y = Mathf.SmoothDamp(temp_p.y, -8f, ref ex_vel, 0.125f, 500f);
		}
		exit_ask.transform.localPosition = temp_p;
	}
	
	/// <summary>
	/// Spawns ns coins under the coin counter, spaced 2 apart in z and 0.25 seconds apart; for ns =
	/// 3, the delays are 0, 0.25 and 0.5.
	/// </summary>
	public void spend_coin(int ns) {
		for(int i=0; i<ns; i++){	
			Transform coin = Instantiate(_game.spend_coin_prefab, new Vector3(0f, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f)) as Transform;
			coin.transform.parent = coins.transform;
			coin.transform.localPosition = new Vector3(0f, 0f, 2*i);
			coin.transform.localScale = new Vector3(1f, 1f, 1f);
			coin.gameObject.GetComponent<spend_coin>().delay = i*0.25f;
			coin.gameObject.GetComponent<spend_coin>().init();
		}
	}

	/// <summary>
	/// Counts the set bits in the low 16 bits of the collected mask, then spawns up to six coins 4
	/// units above the counter, 0.5 seconds apart. A mask of 1011 in binary gives three coins, with
	/// delays of 0, 0.5 and 1.0.
	/// </summary>
	public void coins_assign() {
		int p = _gamedata.coins_collected();
		int n = 0;
		for(int i=0; i<16; i++) {
			if((p&(1<<i))!=0) {
				n++;
			}
		}
		for(int i=0; i<6; i++) {
			if(i<n) {
				Transform coin = Instantiate(_game.earn_coin_prefab, new Vector3(0f, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f)) as Transform;
				coin.transform.parent = coins.transform;
				coin.transform.localPosition = new Vector3(0f, 4f, -2*i);
				coin.transform.localScale = new Vector3(1f, 1f, 1f);
				coin.gameObject.GetComponent<earn_coin>().delay = i*0.5f;
				coin.gameObject.GetComponent<earn_coin>().init();
			}
		}
	}

	/// <summary>
	/// Set by Update each frame; true means the counter slides to its on-screen rest position.
	/// </summary>
	bool coins_in;
	bool stars_in;
	bool distance_in;
	bool retries_in;
	bool mails_in;
	float left_pos;
	float right_pos;
	
	/// <summary>
	/// Runs after every Update, so the slides use this frame's _in flags. The broom moves opposite
	/// to the stars: it rests at right_pos - 0.5 while the counters are off screen, and at
	/// right_pos + 2.0 while they are shown.
	/// </summary>
	void LateUpdate(){
		Vector3 temp_p;
		temp_p = coins.localPosition;
		
		temp_p = broom.localPosition;
		temp_p.x = Mathf.SmoothDamp(temp_p.x,  !stars_in? right_pos-0.5f: right_pos-0.5f+2.5f, ref acc_dt[6], 0.125f, 500f);
		broom.localPosition = temp_p;

		temp_p = stars.localPosition;
		temp_p.x = Mathf.SmoothDamp(temp_p.x, stars_in?right_pos:right_pos+2f, ref acc_dt[1], 0.125f, 500f);
		stars.localPosition = temp_p;

		temp_p = distance.localPosition;
		temp_p.x = Mathf.SmoothDamp(temp_p.x, distance_in?right_pos:right_pos+3f, ref acc_dt[2], 0.125f, 500f);
		distance.localPosition = temp_p;
		
		temp_p = retries.localPosition;
		temp_p.x = Mathf.SmoothDamp(temp_p.x, retries_in?right_pos:right_pos+3f, ref acc_dt[3], 0.125f, 500f);
		retries.localPosition = temp_p;

		temp_p = mails_delivered.localPosition;
		temp_p.x = Mathf.SmoothDamp(temp_p.x, mails_in?right_pos:right_pos+3f, ref acc_dt[4], 0.125f, 500f);
		mails_delivered.localPosition = temp_p;

		// coins_found follows mails_in and leaves through the left edge, 3 units past left_pos.
		temp_p = coins_found.localPosition;
		temp_p.x = Mathf.SmoothDamp(temp_p.x, mails_in?left_pos:left_pos-3f, ref acc_dt[5], 0.125f, 500f);
		coins_found.localPosition = temp_p;
		
		
		// Shows the distance left from 1000, truncated to an integer and floored at 0: 250.9 shows
		// 750, and 1234.7 shows 0.
		int p = 1000-(int)_game.get_distance();
		if(p<0) p = 0;
		g_distance.text = p.ToString();
		g_retries.text = _gamedata.get_retries().ToString();
		g_stars.text = _gamedata.stars.ToString();
		g_coins.text = _gamedata.coins.ToString();
		
		// Counts the set bits in the low 16 bits of each mask and lights that many of the six
		// icons; counts above 6 light all six.
		p = _gamedata.coins_collected();
		int n = 0;
		for(int i=0; i<16; i++) {
			if((p&(1<<i))!=0) {
				n++;
			}
		}
		for(int i=0; i<6; i++) {
			if(i<n) {
				small_coins[i].GetComponent<Renderer>().enabled = true;
			}else {
				small_coins[i].GetComponent<Renderer>().enabled = false;
			}
		}
		
		p = _gamedata.mails_delivered();
		n = 0;
		for(int i=0; i<16; i++) {
			if((p&(1<<i))!=0) {
				n++;
			}
		}
		for(int i=0; i<6; i++) {
			if(i<n) {
				small_mails[i].GetComponent<Renderer>().enabled = true;
			}else {
				small_mails[i].GetComponent<Renderer>().enabled = false;
			}
		}
	}
}
