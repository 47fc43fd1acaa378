/*
 * Holds per-stage and per-level progress records and stores them in PlayerPrefs under keys built
 * from zero-padded level and stage numbers. level_data.init creates ten stage_data entries, copies
 * its level number into each and resets them; level_data.save and load then loop over that array,
 * so init must run first. Stars go through ObscuredPrefs while every other field uses PlayerPrefs.
 * Coins, doors, keys and mails are kept as bit masks tested by index, and time_moment is a plain
 * snapshot of position, rotation and runtime counters.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


class locale_string
{
	public string name;
	public string[] text;

	public locale_string()
	{

	}

	/// <summary>
	/// The array has eight slots but only indexes 0 to 4 are filled, so get_text returns null for 5
	/// to 7 and throws for larger indexes.
	/// </summary>
	public void _locale_string(string nn,string text0,string text1,string text2,string text3,string text4)
	{
		name = nn;
		text = new string[8];
		text[0] = text0;
		text[1] = text1;
		text[2] = text2;
		text[3] = text3;
		text[4] = text4;
	}

	public string get_text(int lng)
	{
		return text[lng];
	}
};


class stage_data
{
	public byte restart_point; //position marker
	public int restart_verse;
	public int restart_tileset;
	public ushort checkpoints_mask;
	public ushort best_score;
	public ushort restart_distance;
	public ushort retries;
	public ObscuredByte stars;
	public byte completed;

	public ushort tmp_keys_collected; //runtime
	public ushort tmp_coins_collected; //runtime
	public ushort tmp_mails_delivered; //runtime

	public ushort keys_collected;
	public ushort coins_collected;
	public ushort mails_delivered;

	public ushort level;
	public ushort stage;

	public string map_name;
	public string name;

	public int distance;
	public byte side;

	public byte locked;

	public ushort doors_opened;

	public bool newstage;

	public void save_mails()
	{
		// The prefix for level 3, stage 7 is "lv03st07", giving the key "lv03st07mlcl"; save and
		// load build the same prefix, so keys written here are the ones load reads.
		String pref = "lv" + level.ToString ("00") + "st" + stage.ToString ("00");
		PlayerPrefs.SetInt (pref + "mlcl", mails_delivered);
	}

	public void save_coins()
	{
		String pref = "lv" + level.ToString ("00") + "st" + stage.ToString ("00");
		PlayerPrefs.SetInt (pref + "cncl", coins_collected);
	}


	public void save()
	{
		String pref = "lv" + level.ToString ("00") + "st" + stage.ToString ("00");

		PlayerPrefs.SetInt (pref + "cpm", checkpoints_mask);

		PlayerPrefs.SetInt (pref + "rst", restart_point);
		PlayerPrefs.SetInt (pref + "rstv", restart_verse);
		PlayerPrefs.SetInt (pref + "rstt", restart_tileset);
		PlayerPrefs.SetInt (pref + "rstd", restart_distance);

		PlayerPrefs.SetInt (pref + "retr", retries);
		PlayerPrefs.SetInt (pref + "best", best_score);
		// The obscured value is cast to byte before storing, so stars always round-trips as 0 to
		// 255.
		ObscuredPrefs.SetInt (pref + "star", (byte)stars);
		PlayerPrefs.SetInt (pref + "cmptl", completed);

		PlayerPrefs.SetInt (pref + "cncl", coins_collected);
		PlayerPrefs.SetInt (pref + "mlcl", mails_delivered);
		PlayerPrefs.SetInt (pref + "kscl", keys_collected);


		PlayerPrefs.SetInt (pref + "lckd", locked );

		PlayerPrefs.SetInt (pref + "door", doors_opened);

		// This is called once, after all keys for the stage are set.
		ObscuredPrefs.Save ();
	}

	public void load()
	{
		String pref = "lv" + level.ToString ("00") + "st" + stage.ToString ("00");

		// GetInt returns 0 for a key that was never written, so a stage with no saved data loads
		// as all zeros, not the values init would set.
		checkpoints_mask = (ushort)PlayerPrefs.GetInt (pref + "cpm");

		restart_point = (byte)PlayerPrefs.GetInt (pref + "rst");
		restart_verse = PlayerPrefs.GetInt(pref + "rstv");
		// A nonzero side forces the low bit on, as init does, so the restart verse stays odd
		// whatever was stored.
		if (side != 0)
			restart_verse |= 1;
		restart_tileset = PlayerPrefs.GetInt (pref + "rstt");
		restart_distance = (ushort)PlayerPrefs.GetInt (pref + "rstd");

		retries = (ushort)PlayerPrefs.GetInt (pref + "retr");
		best_score = (ushort)PlayerPrefs.GetInt (pref + "best");
		stars = (byte)ObscuredPrefs.GetInt (pref + "star");
		completed = (byte)PlayerPrefs.GetInt (pref + "cmptl");

		coins_collected = (ushort)PlayerPrefs.GetInt (pref + "cncl");
		mails_delivered= (ushort)PlayerPrefs.GetInt (pref + "mlcl");
		keys_collected = (ushort)PlayerPrefs.GetInt (pref + "kscl");

		locked = (byte)PlayerPrefs.GetInt (pref + "lckd");

		doors_opened = (ushort)PlayerPrefs.GetInt (pref + "door");
	}

	public bool coin_check(int n)
	{
		// For n = 3 the mask is 8. The fields are ushort, so only n from 0 to 15 can test true.
		return  ((coins_collected & (1 << n)) != 0);
	}

	public bool door_check(int n)
	{
		return  ((doors_opened & (1 << n)) != 0);
	}

	public bool key_check(int n)
	{
		return  ((keys_collected & (1 << n)) != 0);
	}
	
	public bool tmp_key_check(int n)
	{
		return  ((tmp_keys_collected & (1 << n)) != 0);
	}
	
	public bool mail_check(int n)
	{
		return  ((mails_delivered & (1 << n)) != 0);
	}

	public void init()
	{
		// Bit 0 starts set and the stage starts locked. retries, completed and keys_collected are
		// left unchanged here.
		checkpoints_mask = 1;

		restart_point = 0;
		restart_verse = (side == 0) ? 0 : 1;
		restart_tileset = 0;
		
		best_score = 0;
		restart_distance = 0;
		
		stars = (byte)0;

		coins_collected = 0;
		mails_delivered = 0;
		locked = 1;
		
		doors_opened = 0;
	}


};



class level_data
{
	public stage_data[] stages;
	public ushort locked;
	public ushort access_stars;
	public ushort cost;

	public ushort level;

	public string name;

	public bool newlevel;

	public void save()
	{
		// The level lock key, such as "lv03lck", has no "st" part, so it never clashes with stage
		// keys.
		String pref = "lv" + level.ToString ("00");
		PlayerPrefs.SetInt (pref + "lck", locked);

		for (int k = 0; k < stages.Length; k++) 
		{
			stages [k].save ();
		}
	}

	public void load()
	{
		String pref = "lv" + level.ToString ("00");
		locked = (ushort)PlayerPrefs.GetInt (pref + "lck");

		for (int k = 0; k < stages.Length; k++) 
		{
			stages [k].load ();
		}
	}

	public void init()
	{
		// level must be set before this call, because it is copied into each of the ten stages,
		// numbered 0 to 9.
		stages = new stage_data[10];
		for (int b = 0; b < 10; b++) 
		{
			stages[b] = new stage_data();
			stages[b].level = level;
			stages[b].stage = (ushort)b;
			stages [b].init ();
		}
				
		access_stars = 0;
		cost = 0;

		locked = 0;
	}

	void unlock()
	{
		locked = 0;
	}
};

public class time_moment
{
	public Vector3 pos;
	public Quaternion rot;

	public float time;
	public float oxy_value;
	
	public ushort tmp_coins_collected;
	public ushort tmp_mails_collected;
	public ushort tmp_keys_collected;

	public short verse;

	public short plane_state;

	public short landed_hangar;
	public short landed_parent; 

	public short tileset;
	public float[] flight;

    public time_moment()
    {
        // Every other short defaults to 0, so -1 marks landed_parent as unset.
        landed_parent = -1;
    }
};
