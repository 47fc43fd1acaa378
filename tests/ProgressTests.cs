/*
 * Checks game_data on its own: language strings, progress written to and reread from a prefs file,
 * star, mail and new-stage counts, and music switching. Each test starts with Scene.fresh, so
 * game_data.Instance builds a new instance. The shared "scene" collection keeps these tests from
 * running beside others that touch the same static state.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("scene")]
public class ProgressTests {
	[Fact]
	public void language_pack_loads_into_strings() {
		Scene.fresh();
		GameObject g = new GameObject("game");
		g.AddComponent<language>();
		g.AddComponent<game>().enabled = false; // its broadcasts' receiver; Start needs the whole scene
		Host.Frame();
		game_data d = game_data.Instance();
		// Once a frame has run the language component, known keys give their pack text, and an
		// unknown key comes back unchanged.
		Assert.Equal("Not enough coins! Get more coins:", d.get_string("str_tip_4"));
		Assert.Equal("Let go to glide down.", d.get_string("str_tut_1"));
		Assert.Equal("str_none", d.get_string("str_none"));
	}

	[Fact]
	public void progress_survives_a_restart_only_when_saved() {
		Scene.fresh();
		// A new temporary file for each run, so no earlier save decides first_time.
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		Host.prefs_file = file;
		game_data d = game_data.Instance();
		Assert.True(d.first_time);
		Assert.Equal(0, d.get_locked(0));
		Assert.Equal(1, d.get_locked(1));
		Assert.False(d.get_stage_locked(0, 0));
		Assert.True(d.get_stage_locked(0, 1));

		d.levels[0].stages[0].stars = 5;
		d.levels[0].stages[1].locked = 0;
		d.levels[1].locked = 0;
		d.coins = 12;
		d.save();
		Assert.False(d.first_time);

		Scene.fresh();
		Host.prefs_file = file;
		d = game_data.Instance();
		// Instance has already read the file, so the file can be deleted before the checks.
		File.Delete(file);
		Assert.False(d.first_time);
		Assert.Equal(5, d.get_stars_mask(0, 0));
		Assert.False(d.get_stage_locked(0, 1));
		Assert.True(d.get_stage_locked(0, 2));
		Assert.Equal(0, d.get_locked(1));
		Assert.Equal(12, d.coins);
	}

	[Fact]
	public void stars_and_new_stage_rules() {
		Scene.fresh();
		game_data d = game_data.Instance();
		stage_data[] s = d.levels[0].stages;
		Assert.Equal(0, d.find_new_stage(0));
		s[0].completed = 1;
		s[0].stars = 7;
		s[0].mails_delivered = 3;
		s[0].coins_collected = 5;
		s[1].locked = 0;
		s[1].stars = 1;
		s[1].mails_delivered = 1;
		s[1].newstage = true;
		// Star masks 7 and 1 hold three bits and one bit, giving 4.
		Assert.Equal(4, d.count_stars());
		Assert.Equal(3, d.total_mails_delivered());
		Assert.Equal(2, d.stage_coins_collected());
		// Stage 1 is found by its newstage flag, and is still found after it is completed; only
		// clear_new_stage removes it.
		Assert.Equal(1, d.find_new_stage(0));
		s[1].completed = 1;
		Assert.Equal(1, d.find_new_stage(0));
		Assert.True(d.get_new_stage(0, 1));
		d.clear_new_stage(0, 1);
		Assert.False(d.get_new_stage(0, 1));
		Assert.True(d.checkpoint_owned(0));
		Assert.False(d.checkpoint_owned(1));
	}

	[Fact]
	public void music_plays_and_same_clip_is_not_restarted() {
		Scene.fresh();
		AudioSource a = new GameObject("game").AddComponent<AudioSource>();
		AudioClip one = new AudioClip(), two = new AudioClip();
		game_data d = game_data.Instance();
		d.set_music(one, true);
		Assert.True(a.isPlaying);
		Assert.Same(one, a.clip);
		// Passing the clip that is already playing changes nothing, not even loop; a different
		// clip replaces it and takes the new loop flag.
		d.set_music(one, false);
		Assert.True(a.loop);
		d.set_music(two, false);
		Assert.Same(two, a.clip);
		Assert.False(a.loop);
	}
}
