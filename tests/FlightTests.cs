/*
 * Scene tests for the control component and what acts on it. plane builds a bare object with
 * plane_parameters, input and control, and the tests drive it with Host touches and frames. They
 * compare the state numbers, position, angle and speed it reports, then add a camera and sky, a
 * trigger with a moving object, and a turning wind zone.
 */
using UnityEngine;
using Xunit;

// Job 5 (flying, camera, sky) and the moving objects of job 12.
[Collection("scene")]
public class FlightTests {
	static control plane() {
		GameObject go = new GameObject("plane");
		go.AddComponent<plane_parameters>();
		go.AddComponent<input>();
		return go.AddComponent<control>();
	}

	/// <summary>
	/// Steps one frame at a time until control reports state st or s seconds of frames have passed;
	/// with 1/60 s frames, s = 1 allows about 60 tries.
	/// </summary>
	static bool until(control c, int st, float s) {
		for (float t = 0; t < s; t += Host.step) {
			Host.Frame();
			if (c.get_state() == st) return true;
		}
		return false;
	}

	[Fact]
	public void tap_takes_off_holding_climbs_release_levels() {
		Scene.fresh();
		control c = plane();
		c.land(Vector3.zero, 1);
		Host.Run(0.5f);
		Assert.Equal(3, c.get_state());
		Assert.Equal(Vector3.zero, c.get_pos());
		Host.TouchDown(new Vector2(400, 240));
		Host.Frame();
		Assert.Equal(0, c.get_state());
		Assert.True(until(c, 1, 1));
		Host.Run(0.4f);
		Assert.True(c.get_angle() > 45);
		Assert.True(c.get_pos().x > 0 && c.get_pos().y > 0);
		Host.TouchUp();
		Host.Run(1);
		Assert.Equal(1, c.get_state());
		Assert.InRange(c.get_angle(), -1f, 1f);
		Assert.InRange(c.get_speed(), 8.5f, 9f);
	}

	[Fact]
	public void long_climb_stalls_falls_nose_down_and_realigns() {
		Scene.fresh();
		control c = plane();
		c.land(Vector3.zero, -1);
		Host.TouchDown(new Vector2(400, 240));
		Assert.True(until(c, 2, 5));
		Host.TouchUp();
		Vector3 top = c.get_pos();
		float low = 0;
		// The 300-frame cap ends the loop if the plane never leaves state 2, and low meanwhile
		// keeps the steepest nose-down angle seen.
		for (int i = 0; i < 300 && c.get_state() == 2; i++) {
			Host.Frame();
			low = Mathf.Min(low, c.get_angle());
		}
		Assert.Equal(1, c.get_state());
		Assert.True(low < -60);
		Assert.True(c.get_pos().y < top.y - 1);
		Assert.True(c.get_pos().x < top.x);
		Assert.InRange(c.get_angle(), -1f, 1f);
	}

	[Fact]
	public void wind_moves_the_broom_for_its_frame() {
		Scene.fresh();
		control c = plane();
		c.place(Vector3.zero, 0, 9, 1);
		Host.Run(0.2f);
		float y = c.get_pos().y;
		for (int i = 0; i < 30; i++) {
			// Wind is added before every frame because one push lasts a single frame; 30 frames of
			// 1/60 s at 10 units a second should drop y by about 5.
			c.add_wind(new Vector2(0, -10));
			Host.Frame();
		}
		Assert.InRange(c.get_pos().y, y - 5.5f, y - 4.5f);
		y = c.get_pos().y;
		Host.Run(0.5f);
		Assert.Equal(y, c.get_pos().y, 3);
	}

	[Fact]
	public void camera_follows_and_sky_scrolls() {
		Scene.fresh();
		control c = plane();
		GameObject cam = new GameObject("camera");
		cam.AddComponent<Camera>();
		cam.AddComponent<_camera>();
		GameObject sky = new GameObject("sky");
		sky.AddComponent<MeshRenderer>();
		sky.AddComponent<skypiece>().speed = 0.5f;
		c.place(Vector3.zero, 0, 9, 1);
		Host.Run(2);
		float x = cam.transform.position.x;
		Assert.InRange(x, c.get_pos().x - 1.5f, c.get_pos().x);
		Assert.True(x > 15);
		// The sky sits at half the camera's x, matching its speed of 0.5.
		Assert.Equal(x * 0.5f, sky.transform.position.x, 2);
	}

	[Fact]
	public void trigger_moves_an_object_to_its_end_and_reset_brings_it_back() {
		Scene.fresh();
		game g = scene_builder.build().GetComponent<game>();
		Host.Frame();
		GameObject obj = new GameObject("door");
		obj.transform.position = new Vector3(100, 0, 0);
		dynamic_object d = obj.AddComponent<dynamic_object>();
		d.offset = new Vector3(0, 3, 0);
		d.turn = 90;
		d.time = 0.5f;
		d.do_once = true;
		GameObject zone = new GameObject("trigger");
		zone.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
		// The zone starts on the plane, so the trigger fires within the first frames.
		zone.transform.position = g.get_plane_real_pos();
		trigger t = zone.AddComponent<trigger>();
		t.linked_objects = new Transform[] { obj.transform };
		Host.Run(1);
		Assert.Equal(3, obj.transform.position.y, 3);
		Assert.Equal(90, d.get_angle(), 3);
		// The zone is moved 50 units away before reset, so the plane is no longer inside it and
		// only the return is measured.
		zone.transform.position += new Vector3(50, 0, 0);
		t.reset();
		Host.Run(0.3f);
		Assert.Equal(0, obj.transform.position.y, 3);
		Assert.Equal(0, d.get_angle(), 3);
	}

	[Fact]
	public void wind_zone_turned_by_its_moving_object_pushes_along_both_angles() {
		Scene.fresh();
		game g = scene_builder.build().GetComponent<game>();
		Host.Frame();
		g.startup();
		Host.Frame();
		control c = GameObject.Find("plane").GetComponent<control>();
		Vector3 at = c.get_pos() + new Vector3(0, 4, 0);
		GameObject zone = new GameObject("wind");
		zone.AddComponent<MeshRenderer>();
		zone.transform.position = at;
		zone.transform.localScale = new Vector3(100, 100, 1);
		wind_zone w = zone.AddComponent<wind_zone>();
		w.speed = 20;
		w.angle = 90;
		dynamic_object d = zone.AddComponent<dynamic_object>();
		d.turn = 90;
		d.time = 0.1f;
		d.do_once = true;
		// activate starts the turn at once, and 0.2 s is past its 0.1 s time, so the zone has
		// finished turning before the plane is placed.
		d.activate();
		Host.Run(0.2f);
		c.place(at, 0, 9, 1);
		Host.Run(0.5f);
		// The zone's 90 degrees plus the turn's 90 give 180, so the push runs along -x while y
		// stays within half a unit.
		Assert.True(c.get_pos().x < at.x - 3);
		Assert.InRange(c.get_pos().y, at.y - 0.5f, at.y + 0.5f);
	}
}
