/*
 * Holds one shared store of progress, purchases and session values, created on the first Instance
 * call and filled from PlayerPrefs when a save exists. Progress is a 7-by-10 grid of levels and
 * stages: the constructor sets default locks, then load overwrites them with stored values. Most
 * getters index that grid by level and stage, or through cur() by current_level and current_stage,
 * which must be set first. Language strings must be sized by init_language_strings before any are
 * added.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The progress (seven levels of ten stages), the language strings and the session values.
/// </summary>
public class game_data
{
	static game_data instance;

	internal level_data[] levels;
	locale_string[] strings;
	int num_strings;
	public int lang = 0;

	public int coins;
	public int hourglasses;
	public int rewards; // 1 facebook coin, 2 more-apps coin, 4 free hourglass taken
	public int no_ads, magnet, compass, chest, enemy, air;
	public bool ads_enabled { get { return no_ads == 0; } }
	public int total_retries;
	public int total_owned_checkpoints;
	public float total_broom_used;
	public bool first_time = true;

	public int current_level;
	public int current_stage;
	public int current_hangar;
	public int previous_hangar;
	public int current_verse = 1;
	public float fade_white;
	public float promo_time;
	public float time_machine_time;
	public bool zaki_can_move;
	public int num_coins;
	public int num_mails;
	public int stars;
	public List<GoogleProductTemplate> products_list;

	public static game_data Instance()
	{
		if (instance == null)
			instance = new game_data();
		return instance;
	}

	game_data()
	{
		levels = new level_data[7];
		for (int i = 0; i < levels.Length; i++)
		{
			levels[i] = new level_data();
			// level is set before init because init copies it into each stage, and the stage keys
			// for save and load are built from it.
			levels[i].level = (ushort)i;
			levels[i].init();
			// init leaves every level open, so all but level 0 are locked here; stage init locks
			// all ten stages of each level.
			levels[i].locked = (ushort)(i == 0 ? 0 : 1);
		}
		// Opens the first stage of level 0 so a new game has a starting point; load may overwrite
		// this.
		levels[0].stages[0].locked = 0;
		load();
	}

	stage_data cur()
	{
		return levels[current_level].stages[current_stage];
	}

	/// <summary>
	/// Counts set bits by shifting right until nothing is left; bits(5) is 2, since 5 is binary
	/// 101.
	/// </summary>
	public static int bits(int m)
	{
		int n = 0;
		for (; m != 0; m >>= 1)
			n += m & 1;
		return n;
	}

	public void save()
	{
		for (int i = 0; i < levels.Length; i++)
			levels[i].save();
		PlayerPrefs.SetInt("coins", coins);
		PlayerPrefs.SetInt("hourglasses", hourglasses);
		PlayerPrefs.SetInt("rewards", rewards);
		PlayerPrefs.SetInt("no_ads", no_ads);
		PlayerPrefs.SetInt("magnet", magnet);
		PlayerPrefs.SetInt("compass", compass);
		PlayerPrefs.SetInt("chest", chest);
		PlayerPrefs.SetInt("enemy", enemy);
		PlayerPrefs.SetInt("air", air);
		PlayerPrefs.SetInt("total_retries", total_retries);
		PlayerPrefs.SetInt("total_checkpoints", total_owned_checkpoints);
		PlayerPrefs.SetFloat("total_broom", total_broom_used);
		// load reads nothing back unless this flag is set.
		PlayerPrefs.SetInt("saved", 1);
		first_time = false;
		PlayerPrefs.Save();
	}

	public void load()
	{
		// Unsaved keys read 0, so only progress saved before is read back.
		if (PlayerPrefs.GetInt("saved") == 0)
			return;
		first_time = false;
		for (int i = 0; i < levels.Length; i++)
			levels[i].load();
		coins = PlayerPrefs.GetInt("coins");
		hourglasses = PlayerPrefs.GetInt("hourglasses");
		rewards = PlayerPrefs.GetInt("rewards");
		no_ads = PlayerPrefs.GetInt("no_ads");
		magnet = PlayerPrefs.GetInt("magnet");
		compass = PlayerPrefs.GetInt("compass");
		chest = PlayerPrefs.GetInt("chest");
		enemy = PlayerPrefs.GetInt("enemy");
		air = PlayerPrefs.GetInt("air");
		total_retries = PlayerPrefs.GetInt("total_retries");
		total_owned_checkpoints = PlayerPrefs.GetInt("total_checkpoints");
		total_broom_used = PlayerPrefs.GetFloat("total_broom");
	}

	public int get_locked(int lv) { return levels[lv].locked; }
	public bool get_stage_locked(int lv, int st) { return levels[lv].stages[st].locked != 0; }
	/// <summary>
	/// Stars are a bit mask with one bit per star, not a count.
	/// </summary>
	public int get_stars_mask(int lv, int st) { return (byte)levels[lv].stages[st].stars; }
	public bool get_new_stage(int lv, int st) { return levels[lv].stages[st].newstage; }
	public void clear_new_stage(int lv, int st) { levels[lv].stages[st].newstage = false; }
	public string get_name(int lv) { return levels[lv].name; }
	public string get_stage_name() { return cur().name; }
	public int get_stars_needed(int lv) { return levels[lv].access_stars; }
	public int get_coins_needed(int lv) { return levels[lv].cost; }
	public int get_retries() { return cur().retries; }
	public bool checkpoint_owned(int id) { return (cur().checkpoints_mask & (1 << id)) != 0; }
	public int coins_collected() { return cur().tmp_coins_collected; }
	public int mails_delivered() { return cur().tmp_mails_delivered; }
	public int keys_collected() { return cur().tmp_keys_collected; }
	/// <summary>
	/// Coins and mails are stored as per-item bit masks, so the count is the number of set bits.
	/// </summary>
	public int stage_coins_collected() { return bits(cur().coins_collected); }
	public int stage_mails_collected() { return bits(cur().mails_delivered); }
	public string get_leaderboard_id() { return "YOUR_LEADERBOARD_ID"; }

	public int count_stars()
	{
		// Sums set bits over all 70 star masks; a stage with stars 0b101 adds 2.
		int n = 0;
		foreach (level_data l in levels)
			foreach (stage_data s in l.stages)
				n += bits((byte)s.stars);
		return n;
	}

	public int total_mails_delivered()
	{
		int n = 0;
		foreach (level_data l in levels)
			foreach (stage_data s in l.stages)
				n += bits(s.mails_delivered);
		return n;
	}

	/// <summary>
	/// First open stage not completed, else the last open one.
	/// </summary>
	public int find_new_stage(int lv)
	{
		// With stages 0 and 1 completed and stage 2 open but not completed, this returns 2; if
		// every open stage is completed, it returns the last open index; if none is open, it
		// returns 0.
		int last = 0;
		for (int i = 0; i < levels[lv].stages.Length; i++)
		{
			stage_data s = levels[lv].stages[i];
			if (s.locked != 0)
				continue;
			if (s.completed == 0)
				return i;
			last = i;
		}
		return last;
	}

	/// <summary>
	/// n fixes how many strings add_language_string can store; one more add runs past the array and
	/// throws.
	/// </summary>
	public void init_language_strings(int n)
	{
		strings = new locale_string[n];
		num_strings = 0;
	}

	public void add_language_string(string[] s)
	{
		strings[num_strings] = new locale_string();
		// s needs at least six entries: the name, then texts for languages 0 to 4.
		strings[num_strings++]._locale_string(s[0], s[1], s[2], s[3], s[4], s[5]);
	}

	public string get_string(string name)
	{
		// An unknown name comes back unchanged, so a missing entry shows its key instead of text.
		for (int i = 0; i < num_strings; i++)
			if (strings[i].name == name)
				return strings[i].get_text(lang);
		return name;
	}

	public void set_music(AudioClip clip, bool loop)
	{
		AudioSource a = GameObject.Find("game").GetComponent<AudioSource>();
		// Keeps a clip that is already playing from restarting.
		if (a.clip == clip && a.isPlaying)
			return;
		a.clip = clip;
		a.loop = loop;
		a.Play();
	}
}
