/*
 * Drives the store, leaderboard, video and rating code of the built scene through the static lists
 * and calls of the platform classes it uses. start gives each test a fresh game_data and empty
 * owned and price lists, because those lists are static and outlast a test. The listener
 * component, added to the game object, records each message it receives. With each message it
 * notes the time scale and whether the game's music is playing at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("scene")]
public class StoreTests {
	// Notes, on the object it sits on, what the store and the videos tell it, with the time scale and the music then.
	public class listener : MonoBehaviour {
		/// <summary>
		/// Each entry reads name, arguments, time scale, then music playing, as in "video_completed
		/// 1 1 True".
		/// </summary>
		public List<string> log = new List<string>();
		/// <summary>
		/// Runs inside music_stop, so a test can act at the moment a video starts.
		/// </summary>
		public System.Action on_stop;
		void note(string s) { log.Add(s + " " + Time.timeScale + " " + GetComponent<AudioSource>().isPlaying); }
		void music_stop() { note("music_stop"); on_stop?.Invoke(); }
		void video_completed(int c) { note("video_completed " + c); }
		void video_failed(int c) { note("video_failed " + c); }
		void video_ad_watched(bool w) { note("video_ad_watched " + w); }
		void rate_remind() { note("rate_remind"); }
	}

	static game start() {
		Scene.fresh();
		AndroidInventory.owned.Clear();
		AndroidInAppPurchaseManager.prices.Clear();
		return scene_builder.build().GetComponent<game>();
	}

	static Transform hud(string child) { return GameObject.Find("hud").transform.FindChild(child); }

	[Fact]
	public void store_setup_fills_products_prices_and_restores_owned_items() {
		game g = start();
		// Prices and owned items must be in place before the setup frames run, because those
		// frames read them.
		AndroidInAppPurchaseManager.prices[g.skus[0]] = "0,99 €";
		AndroidInventory.owned.Add(g.skus[13]);
		Host.Run(0.2f);
		AndroidInventory.owned.Clear(); // a restore saves, which would end other tests' first start
		game_data d = game_data.Instance();
		Assert.Equal(g.skus, d.products_list.Select(p => p.SKU));
		Assert.Equal(1, d.air);
		Assert.Equal(0, d.magnet);

		// With level selection on, button 18 closes it; the shop's price label and lock states
		// then reflect what setup read.
		g.get_hud().level_selection_on();
		g.SendMessage("button_click", new[] { 18, 0 });
		Host.Run(0.1f);
		Assert.False(hud("level_selection").gameObject.activeSelf);
		set_price p25 = hud("shop_show").GetComponentsInChildren<set_price>(true).First(s => s.android_sku == g.skus[0]);
		Assert.Equal("0,99 €", p25.transform.FindChild("price").GetComponent<TextMesh>().text);
		Assert.True(hud("shop_show").FindChild("air").GetComponent<floating_button>().locked);
		Assert.False(hud("shop_show").FindChild("magnet").GetComponent<floating_button>().locked);
	}

	[Fact]
	public void a_purchase_grants_its_item_only_when_paid() {
		game g = start();
		Host.Run(0.2f);
		game_data d = game_data.Instance();
		int h = d.hourglasses;
		// Pressing a buy button sets the time scale to 0 for a moment, back to 1 within 0.1 s, and
		// grants nothing. Only the dispatched purchase results grant the magnet and 100
		// hourglasses, and the magnet is saved to PlayerPrefs.
		g.SendMessage("button_click", new[] { 50, 9 });
		Assert.Equal(0f, Time.timeScale);
		Host.Run(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, d.magnet);

		AndroidInAppPurchaseManager.instance.dispatch("on_product_purchased", new BillingResult(0, "OK", new GooglePurchaseTemplate { SKU = g.skus[9] }));
		AndroidInAppPurchaseManager.instance.dispatch("on_product_purchased", new BillingResult(0, "OK", new GooglePurchaseTemplate { SKU = g.skus[6] }));
		Assert.Equal(1, d.magnet);
		Assert.Equal(h + 100, d.hourglasses);
		Assert.Equal(1, PlayerPrefs.GetInt("magnet"));
	}

	[Fact]
	public void hiscores_show_the_ranks_of_the_leaderboard() {
		game g = start();
		// Scores are given out of order and shown by rank, highest first, with names looked up by
		// player id.
		GooglePlayManager.AddLeaderBoard(game_data.Instance().get_leaderboard_id(), new GPScore(300, "a"), new GPScore(500, "b"), new GPScore(100, "c"));
		GooglePlayManager.AddPlayer("a", "Ann");
		GooglePlayManager.AddPlayer("b", "Bob");
		GooglePlayManager.AddPlayer("c", "Cy");
		Host.Frame();
		g.SendMessage("button_click", new[] { 22, 0 });
		Host.Run(2.5f);
		scoreitem[] shown = hud("hiscoretable").GetComponentsInChildren<scoreitem>(false);
		Assert.Equal(new[] { "1. Bob 500", "2. Ann 300", "3. Cy 100" }, shown.Select(s =>
			string.Join(" ", new[] { "rank", "name", "score" }.Select(c => s.transform.FindChild(c).GetComponent<TextMesh>().text))));
	}

	static (game, listener) video_scene() {
		game g = start();
		listener l = g.gameObject.AddComponent<listener>();
		Host.Frame();
		// Music is started so the log can show it stopping and coming back.
		g.GetComponent<AudioSource>().Play();
		g.get_jukebox().check_availability();
		return (g, l);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void a_video_pauses_time_and_music_and_tells_completed(int network) {
		(game g, listener l) = video_scene();
		int h = game_data.Instance().hourglasses;
		g.get_jukebox().play_video(g.gameObject, network, 1);
		// The log shows time stopped and music off while the video runs, then time and music back
		// with the completion for the value 1 passed in, and one hourglass added.
		Assert.Contains("music_stop 0 False", l.log);
		Assert.Equal("video_completed 1 1 True", l.log.Last());
		Assert.Equal(h + 1, game_data.Instance().hourglasses);
	}

	[Fact]
	public void a_failed_video_tells_failed() {
		(game g, listener l) = video_scene();
		l.on_stop = () => HeyzapAds.start("", 0); // the service drops its video as it starts
		g.get_jukebox().play_video(g.gameObject, 0, 2);
		Assert.Equal("video_failed 2 1 True", l.log.Last());
	}

	[Fact]
	public void adcolony_video_reports_watched() {
		(game g, listener l) = video_scene();
		g.GetComponent<ad_adcolony>().jukebox_show_video();
		// The watched message arrives with time restored but the music still off.
		Assert.Equal(new[] { "music_stop 0 False", "video_ad_watched True 1 False" }, l.log);
		// With no video in the zone the game goes on at once.
		AdColony.Configure("1.05", "app");
		g.GetComponent<ad_adcolony>().jukebox_show_video();
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void the_rating_popup_answer_is_broadcast() {
		game g = start();
		listener l = g.gameObject.AddComponent<listener>();
		AndroidRateUsPopUp.answer = AndroidDialogResult.REMIND;
		g.GetComponent<ad_billing>().ask_rating(new[] { "t", "m", "u", "y", "l", "n" });
		Host.Frame();
		// The answer is static, so it is put back before another test can read it.
		AndroidRateUsPopUp.answer = AndroidDialogResult.CLOSED;
		Assert.Contains(l.log, e => e.StartsWith("rate_remind"));
	}
}
