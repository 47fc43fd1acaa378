using UnityEngine;

// A coin that leaves the counter after its delay: it rises and fades, then goes.
public class spend_coin : MonoBehaviour {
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
		transform.localPosition = new Vector3(pos.x, pos.y+t*2f, pos.z);
		GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f-t);
		if(t >= 1f) Destroy(gameObject);
	}
}
