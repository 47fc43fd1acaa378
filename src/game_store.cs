using UnityEngine;
using System.Collections.Generic;

// The store, the rewarded videos and the music of the object "game".
// skus: coins 25, 50, 100, 500; hourglasses 25, 50, 100, 500; no_ads, magnet, compass, chest, enemy, air.
public partial class game {
	private bool music_paused;

	void start_store() {
		ad_billing b = GetComponent<ad_billing>();
		foreach(string s in skus)
			b.addProduct(s);
		b.init_store(billing_key);
	}

	// Button 50: the packs can be bought again, the items once.
	void buy_product(int index) {
		if(index < 8)
			GetComponent<ad_billing>().purchase_consumable(skus[index]);
		else
			GetComponent<ad_billing>().purchase(skus[index]);
	}

	void store_loaded(List<GoogleProductTemplate> list) {
		_gamedata.products_list = list;
		for(int i = 8; i < skus.Length; i++)
			GetComponent<ad_billing>().is_purchased(skus[i]);
	}

	void purchased(string sku) {
		int i = System.Array.IndexOf(skus, sku);
		int[] pack = {25, 50, 100, 500};
		if(i < 0)
			return;
		if(i < 4) _gamedata.coins += pack[i];
		else if(i < 8) _gamedata.hourglasses += pack[i - 4];
		else if(i == 8) _gamedata.no_ads = 1;
		else if(i == 9) _gamedata.magnet = 1;
		else if(i == 10) _gamedata.compass = 1;
		else if(i == 11) _gamedata.chest = 1;
		else if(i == 12) _gamedata.enemy = 1;
		else if(i == 13) _gamedata.air = 1;
		_gamedata.save();
	}

	void purchased_true(string sku) { purchased(sku); }

	void purchase_failed() { hud.refresh(); }

	// ctx 1: an hourglass; ctx 2: the landed checkpoint.
	void video_completed(int ctx) {
		if(ctx == 1) {
			_gamedata.hourglasses++;
			_gamedata.save();
		}
		if(ctx == 2)
			checkpoint_by_video();
		hud.refresh();
	}

	void video_failed(int ctx) { hud.refresh(); }

	// A video may tell its start twice: the music stays paused until it ends.
	void music_stop() {
		AudioSource a = GetComponent<AudioSource>();
		music_paused |= a.isPlaying;
		a.Stop();
	}

	void music_play() {
		if(music_paused)
			GetComponent<AudioSource>().Play();
		music_paused = false;
	}
}
