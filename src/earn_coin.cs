using UnityEngine;

// A coin that drops from where it was placed into the counter after its delay, fading, then goes.
public class earn_coin : MonoBehaviour {
	public float delay;
	private float t;
	private Vector3 pos;

	public void init() {
		pos = transform.localPosition;
		t = 0f;
		GetComponent<Renderer>().enabled = false;
	}

	void Update() {
		if(delay > 0f) {
			delay -= Time.deltaTime;
			return;
		}
		GetComponent<Renderer>().enabled = true;
		t += Time.deltaTime*2f;
		transform.localPosition = new Vector3(pos.x, pos.y*(1f-Mathf.SmoothStep(0f, 1f, t)), pos.z);
		GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f-t*t);
		if(t >= 1f) Destroy(gameObject);
	}
}
