using UnityEngine;

// Steps the tutorial frames laid side by side in its texture.
public class change_tut : MonoBehaviour {
	public int frames = 2;
	public float frame_time = 0.5f;
	private float timer;

	public void reset() {
		timer = 0f;
	}

	void Update() {
		int f = (int)(timer/frame_time)%frames;
		GetComponent<Renderer>().material.mainTextureScale = new Vector2(1f/frames, 1f);
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2((float)f/frames, 0f);
		timer += Time.deltaTime;
	}
}
