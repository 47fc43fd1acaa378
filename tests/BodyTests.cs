/*
 * Scene tests for the rope, the hanging man and a tapped body: each starts from Scene.fresh,
 * builds objects and components, steps Host frames and checks positions, joint settings and
 * velocities.
 */
using UnityEngine;
using Xunit;

// Job 12's rope and hanging man, and job 24's tap-driven body.
[Collection("scene")]
public class BodyTests {
	[Fact]
	public void rope_lays_its_nodes_from_the_pinned_first_and_gravity_pulls_them() {
		Scene.fresh();
		GameObject r = new GameObject("rope");
		// The four segments are children before rope is added, so they already exist when
		// AddComponent wakes it.
		for (int i = 0; i < 4; i++) new GameObject("seg").transform.parent = r.transform;
		r.AddComponent<rope>();
		Host.Frame();
		Vector3 end = r.transform.GetChild(3).localPosition;
		Assert.Equal(Vector3.zero, r.transform.GetChild(0).localPosition);
		// The end node lies three units along x, one unit per segment after the pinned first node
		// at zero.
		Assert.InRange(end.x, 2.99f, 3.01f);
		// A 1/60 s frame is two 0.01 s steps: gravity 0.1 moves the end 0.00001 and then 0.00002.
		Assert.Equal(-0.00003f, end.y, 6);
		Host.Run(0.1f);
		Assert.Equal(Vector3.zero, r.transform.GetChild(0).localPosition);
	}

	[Fact]
	public void hanging_man_joins_the_rope_on_its_stage_and_lets_go_when_dead() {
		Scene.fresh();
		game g = scene_builder.build().GetComponent<game>();
		Host.Frame();
		game_data.Instance().levels[0].stages[6].locked = 0;
		game_data.Instance().first_time = false;
		g.startup();
		Host.Run(0.5f);
		g.SendMessage("button_click", new[] { 106, 0 });
		Host.Frame();
		Transform m = g.get_level_map();
		CharacterJoint j = m.FindChild("man").GetComponent<CharacterJoint>();
		Assert.Same(m.FindChild("rope").GetChild(4).GetComponent<Rigidbody>(), j.connectedBody);
		Assert.Equal(new Vector3(0, -0.1125f, 0), j.connectedAnchor);
		m.FindChild("man").GetComponent<man>().alive = false;
		Host.Frame();
		// Once the man is no longer alive, the joint's break force drops to a tiny 0.0001.
		Assert.Equal(0.0001f, j.breakForce);
	}

	[Fact]
	public void tap_sets_velocity_along_heading_and_spin_from_speed() {
		Scene.fresh();
		GameObject g = new GameObject("body");
		// A 90 degree turn about z points the heading up, so the tap's speed of 10 lands wholly in
		// y.
		g.transform.localRotation = Quaternion.Euler(0, 0, 90);
		g.AddComponent<input>();
		Rigidbody2D rb = g.AddComponent<Rigidbody2D>();
		g.AddComponent<test>();
		Host.Frame();
		Assert.Equal(Vector2.zero, rb.velocity);
		Host.Tap(new Vector2(100, 100));
		Assert.Equal(0, rb.velocity.x, 3);
		Assert.Equal(10, rb.velocity.y, 3);
		Assert.Equal(100, rb.angularVelocity, 3);
	}
}
