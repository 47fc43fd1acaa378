using UnityEngine;

// Once activated, moves its object from where it started by offset and turns it by turn degrees
// over time seconds; do_once stops it at the end, otherwise it goes back and forth.
public class dynamic_object : MonoBehaviour {
	public Vector3 offset;
	public float turn;
	public float time = 1;
	public bool do_once = false;

	private bool moving;
	private bool saved;
	private Vector3 start_pos;
	private Quaternion start_rot;
	private float t;
	private float dir = 1;

	void Start () {
		save();
	}

	void save() {
		if (saved) return;
		start_pos = transform.localPosition;
		start_rot = transform.localRotation;
		saved = true;
	}

	public void activate() {
		save();
		moving = true;
	}

	// Back to the start; still until activated again.
	public void reset(bool still) {
		save();
		t = 0;
		dir = 1;
		if (still) moving = false;
		apply();
	}

	public Vector3 get_position() { return transform.localPosition; }
	public float get_angle() { return turn * Mathf.SmoothStep(0, 1, t); }

	void apply() {
		float s = Mathf.SmoothStep(0, 1, t);
		transform.localPosition = start_pos + offset * s;
		transform.localRotation = start_rot * Quaternion.Euler(0, 0, turn * s);
	}

	void Update () {
		if (!moving) return;
		t += dir * Time.deltaTime / time;
		if (t >= 1 || t <= 0) {
			t = Mathf.Clamp01(t);
			if (do_once) moving = false;
			else dir = -dir;
		}
		apply();
	}
}
