using UnityEngine;

// The broom's flight. States: 0 take-off, 1 flying, 2 stalling/falling, 3 landed.
// Angles are in degrees, nose up positive, mirrored for verse -1; angular speeds in the parameters are radians/s.
public class control : MonoBehaviour {
	private plane_parameters p;
	private input inp;
	private game _game;

	private int state = 3;
	private float spd, spd_v;
	private float angle, w, wmax, wmax_v;
	private float sink, sink_v;
	private float timer, press_time;
	private int taps, phase;
	private bool held;
	private Vector2 wind;

	void Start () {
		p = GetComponent<plane_parameters>();
		inp = GetComponent<input>();
		GameObject g = GameObject.Find("game");
		if (g) _game = g.GetComponent<game>();
	}

	public Vector3 get_pos() { return transform.position; }
	public int get_state() { return state; }
	public float get_speed() { return spd; }
	public float get_angle() { return angle; }

	// Wind handed in during a frame moves the broom once, then is cleared.
	public void add_wind(Vector2 wd) { wind += wd; }

	public void land(Vector3 pos, int verse) {
		game_data.Instance().current_verse = verse;
		place(pos, 0, 0, 3);
	}

	// Puts the broom at a point with its angle, speed and state (the time machine's restore).
	public void place(Vector3 pos, float a, float s, int st) {
		transform.position = pos;
		angle = a;
		spd = s;
		state = st;
		timer = spd_v = w = sink = sink_v = 0;
		phase = 0;
		pose();
	}

	// The flight's inner values, kept by the time machine so that a restored moment goes on as it went on then.
	public float[] get_flight() { return new float[] { angle, spd, spd_v, w, wmax, wmax_v, sink, sink_v, timer, taps, phase }; }
	public void set_flight(float[] f) {
		angle = f[0]; spd = f[1]; spd_v = f[2]; w = f[3]; wmax = f[4]; wmax_v = f[5];
		sink = f[6]; sink_v = f[7]; timer = f[8]; taps = (int)f[9]; phase = (int)f[10];
		pose();
	}

	public void takeoff() {
		state = 0;
		timer = wmax = 0;
	}

	int verse() { return game_data.Instance().current_verse < 0 ? -1 : 1; }

	void pose() { transform.rotation = Quaternion.Euler(0, verse() < 0 ? 180 : 0, angle); }

	void ease(float target, float time) { spd = Mathf.SmoothDamp(spd, target, ref spd_v, time); }

	// The angle eases toward target; its angular speed is capped by wmax, which eases toward wtarget.
	void turn(float target, float time, float wtarget, float wtime) {
		wmax = Mathf.SmoothDamp(wmax, wtarget * Mathf.Rad2Deg, ref wmax_v, wtime);
		angle = Mathf.SmoothDamp(angle, target, ref w, time, wmax);
	}

	void Update () {
		bool h = inp.get_click(0);
		bool press = h && !held;
		// A tap is a press released within tap_time.
		bool tap = !h && held && press_time < p.tap_time;
		press_time = h ? press_time + Time.deltaTime : 0;
		held = h;
		Vector2 wd = wind;
		wind = Vector2.zero;

		if (Time.timeScale == 0 || (_game != null && (_game.get_game_state() != 1 || _game.get_paused())))
			return;

		float dt = Time.deltaTime;
		switch (state) {
		case 3:
			if (press) takeoff();
			wd = Vector2.zero;
			break;
		case 0:
			timer += dt;
			ease(p.takeoff_spd, p.spd_damp_time);
			turn(90, p.takeoff_time, p.takeoff_angular_spd, p.angularspd_damp_time);
			if (timer >= p.takeoff_time) state = 1;
			break;
		case 1:
			// Holding turns the nose up, releasing levels it; climbing costs speed.
			turn(h ? 90 : 0, p.angularspd_damp_time, p.max_angular_spd, p.angularspd_damp_time);
			if (h) spd -= p.max_spd * Mathf.Sin(angle * Mathf.Deg2Rad) * dt;
			else ease(p.max_spd, p.spd_damp_time);
			if (spd <= 0) {
				state = 2;
				timer = wmax = 0;
				taps = phase = 0;
			}
			break;
		case 2:
			// The stalled nose tips over slowly; past fall_angle_range_min it falls toward fall_angle_range_max,
			// and after wait_realign_time nose-down (or tap_count taps) it realigns.
			if (tap && ++taps >= p.tap_count) phase = 2;
			if (phase == 0) {
				ease(0, p.stall_spd_time);
				turn(p.fall_angle_range_max, p.stall_angle_time, p.max_angular_spd, p.stall_angle_spd_time);
				if (angle < p.fall_angle_range_min) phase = 1;
			} else if (phase == 1) {
				ease(p.max_spd, p.fall_spd_time);
				turn(p.fall_angle_range_max, p.fall_angle_time, p.max_angular_spd, p.fall_angle_spd_time);
				if (angle < 0) timer += dt;
				if (timer >= p.wait_realign_time) phase = 2;
			} else {
				ease(p.max_spd, p.spd_damp_time);
				turn(0, p.realign_time, p.max_angular_spd, p.angularspd_damp_time);
				if (Mathf.Abs(angle) < 1) state = 1;
			}
			break;
		}
		// While stalled the broom sinks at gravity_stall of max_spd.
		sink = Mathf.SmoothDamp(sink, state == 2 && phase == 0 ? p.gravity_stall * p.max_spd : 0, ref sink_v, p.gravity_stall_damp_time);

		float a = angle * Mathf.Deg2Rad;
		transform.position += new Vector3((verse() * Mathf.Cos(a) * spd + wd.x) * dt, (Mathf.Sin(a) * spd - sink + wd.y) * dt, 0);
		pose();
	}
}
