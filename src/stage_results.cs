/*
 * Shows a stage's results: stars lit from the stored mask, and mail and coin counts against the
 * totals in game_data.
 */
using UnityEngine;

public class stage_results : MonoBehaviour {
	private game_data _gamedata;

	// p is {level, stage}; the stars earned enter one after the other, the rest stay dark.
	void init(int[] p) {
		_gamedata = game_data.Instance();
		int mask = _gamedata.get_stars_mask(p[0], p[1]);
		stage_star[] s = GetComponentsInChildren<stage_star>(true);
		float e = 1f;
		for(int i=0; i<s.Length; i++) {
			// Bit i lights child star i. Lit stars get enter times 1, 1.5, 2 in order, so mask
			// 0b101 gives star 0 the time 1, star 2 the time 1.5 and star 1 the value -1.
			if((mask&(1<<i))!=0) {
				s[i].enter = e;
				e += 0.5f;
			}else {
				s[i].enter = -1f;
			}
		}
		transform.FindChild("mails").gameObject.GetComponent<TextMesh>().text = _gamedata.stage_mails_collected().ToString()+"/"+_gamedata.num_mails.ToString();
		transform.FindChild("coins").gameObject.GetComponent<TextMesh>().text = _gamedata.stage_coins_collected().ToString()+"/"+_gamedata.num_coins.ToString();
	}

	public void clear() {
		foreach(stage_star s in GetComponentsInChildren<stage_star>(true)) {
			s.clear();
			s.enter = -1f;
		}
	}
}
