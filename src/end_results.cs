using UnityEngine;

public class end_results : MonoBehaviour {
	private TextMesh stars;

	// p is {level, stage}: the stars earned in the ten stages of the world.
	void init(int[] p) {
		game_data gd = game_data.Instance();
		int n = 0;
		for(int st=0; st<10; st++) {
			int m = gd.get_stars_mask(p[0], st);
			for(int i=0; i<3; i++) {
				if((m&(1<<i))!=0) n++;
			}
		}
		stars = transform.FindChild("stars").gameObject.GetComponent<TextMesh>();
		stars.text = n.ToString();
	}

	public void clear() {
		if(stars != null) stars.text = "";
	}
}
