using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("scene")]
public class ZzScratchStore {
	ITestOutputHelper o; public ZzScratchStore(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void scratch() {
		Scene.fresh();
		GameObject go = scene_builder.build();
		Host.Frame();
		game g = go.GetComponent<game>();
		HudOverlay h = g.get_hud();
		game_data d = game_data.Instance();
		Transform coins = h.get_coins();
		h.spend_coin(2);
		Host.Frame();
		var sc = coins.GetComponentsInChildren<spend_coin>(true);
		o.WriteLine("spend " + sc.Length + " " + string.Join(",", sc.Select(s => s.GetComponent<Renderer>().enabled + "/" + s.transform.localPosition)));
		Host.Run(0.3f);
		o.WriteLine("spend " + string.Join(",", coins.GetComponentsInChildren<spend_coin>(true).Select(s => s.GetComponent<Renderer>().enabled + "/" + s.transform.localPosition + "/" + s.GetComponent<Renderer>().material.color.a)));
		Host.Run(1f);
		o.WriteLine("spend left " + coins.GetComponentsInChildren<spend_coin>(true).Length);
		d.levels[0].stages[0].stars = 5;
		h.stage_results_on();
		Host.Frame();
		Transform sr = h.transform.FindChild("stage_results");
		o.WriteLine("stars " + string.Join(",", sr.GetComponentsInChildren<stage_star>(true).Select(s => s.enter)) + " " + sr.FindChild("mails").GetComponent<TextMesh>().text + " " + sr.FindChild("coins").GetComponent<TextMesh>().text);
		Host.Run(1.5f);
		o.WriteLine("stars " + string.Join(",", sr.GetComponentsInChildren<stage_star>(true).Select(s => s.enter + "/" + (s.transform.FindChild("ptc") != null))));
		h.stage_results_off();
		Host.Frame();
		o.WriteLine("stars " + string.Join(",", sr.GetComponentsInChildren<stage_star>(true).Select(s => s.enter + "/" + (s.transform.FindChild("ptc") != null))));
		d.levels[0].stages[3].stars = 7;
		h.results_on();
		Host.Frame();
		o.WriteLine("end " + h.transform.FindChild("end_results").FindChild("stars").GetComponent<TextMesh>().text);
		h.results_off();
		h.tip_first_on();
		Host.Run(0.6f);
		Transform tut = h.transform.FindChild("tip_first").FindChild("tut");
		o.WriteLine("tut " + tut.GetComponent<Renderer>().material.mainTextureOffset + " " + tut.GetComponent<Renderer>().material.mainTextureScale);
		h.tip_first_on();
		Host.Frame();
		o.WriteLine("tut " + tut.GetComponent<Renderer>().material.mainTextureOffset);
		// earn
		Transform e = Object.Instantiate(g.earn_coin_prefab, Vector3.zero, Quaternion.identity) as Transform;
		e.parent = coins; e.localPosition = new Vector3(0, 4, 0);
		e.GetComponent<earn_coin>().delay = 0.5f; e.GetComponent<earn_coin>().init();
		Host.Run(0.6f); o.WriteLine("earn " + e.localPosition + " " + e.GetComponent<Renderer>().material.color.a);
		Host.Run(0.6f); o.WriteLine("earn gone " + (e == null));
	}
}
