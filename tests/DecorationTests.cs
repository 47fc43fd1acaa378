/*
 * Tests for decorations that run on their own: each puts one component on a bare object, runs the
 * Host clock and checks the transform, material or removal that it causes.
 */
using UnityEngine;
using Xunit;

// Job 23: the decorations that need no game object.
[Collection("scene")]
public class DecorationTests {
	/// <summary>
	/// The MeshRenderer comes first, so it is already on the object when the decoration is added
	/// and woken.
	/// </summary>
	static GameObject with<T>(string name) where T : Component {
		GameObject g = new GameObject(name);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<T>();
		return g;
	}

	[Fact]
	public void timewarp_spins_in_real_time_while_time_stands() {
		Scene.fresh();
		GameObject g = with<timewarp>("tw");
		// With timeScale 0, Time.deltaTime is 0, so the 77.5 degrees reached after 0.5 s must come
		// from real time.
		Time.timeScale = 0;
		Host.Run(0.5f);
		Assert.Equal(77.5f, g.transform.localRotation.eulerAngles.z, 1);
	}

	[Fact]
	public void sgumming_squashes_and_stretches() {
		Scene.fresh();
		GameObject g = with<sgumming>("s");
		g.transform.localScale = new Vector3(2, 2, 1);
		Host.Run(0.3f);
		// The expected scale moves x and y in opposite directions by m around 2; if real time
		// reads 0.3 s, m = sin(1.5) × 0.125 ≈ 0.125.
		float m = Mathf.Sin(Time.realtimeSinceStartup * 5) * 0.125f;
		Assert.Equal(new Vector3(2 - m, 2 + m, 1), g.transform.localScale);
		Assert.True(m > 0.1f);
	}

	[Fact]
	public void ptc_kill_removes_its_particles_after_one_and_a_half_seconds() {
		Scene.fresh();
		GameObject g = with<ptc_kill>("ptc");
		g.AddComponent<ParticleSystem>();
		Host.Run(1.4f);
		Assert.NotNull(GameObject.Find("ptc"));
		// After 1.6 s in all the object is gone, so its removal falls between 1.4 and 1.6 s.
		Host.Run(0.2f);
		Assert.Null(GameObject.Find("ptc"));
	}

	[Fact]
	public void frontzaki_rocks_ten_degrees() {
		Scene.fresh();
		GameObject g = with<frontzaki>("z");
		Host.Run(0.5f);
		// At 0.5 s the expected angle is 10 × sin(1.5), about 9.97 degrees.
		Assert.Equal(10 * Mathf.Sin(1.5f), g.transform.localRotation.eulerAngles.z, 2);
	}

	[Fact]
	public void taptap_hand_and_taps_alternate_every_quarter_second() {
		Scene.fresh();
		GameObject g = new GameObject("tt");
		foreach (string n in new[] { "hand", "r_tap", "l_tap" }) new GameObject(n).transform.parent = g.transform;
		g.AddComponent<taptap>();
		Host.Frame();
		Assert.Equal(new Vector3(0, 0.1f, 0), g.transform.FindChild("hand").localPosition);
		Assert.Equal(new Vector3(-0.1f, 0, 0), g.transform.FindChild("r_tap").localPosition);
		// After 0.3 s, past the first quarter second, the hand and both taps are back at zero.
		Host.Run(0.3f);
		Assert.Equal(Vector3.zero, g.transform.FindChild("hand").localPosition);
		Assert.Equal(Vector3.zero, g.transform.FindChild("l_tap").localPosition);
	}

	[Fact]
	public void hud_witch_cycles_five_frames_a_second() {
		Scene.fresh();
		GameObject g = with<hud_witch>("w");
		Host.Run(0.85f);
		Material m = g.GetComponent<Renderer>().material;
		// A 0.25 by 0.5 texture scale shows one cell of a sheet with four columns and two rows.
		Assert.Equal(new Vector2(0.25f, 0.5f), m.mainTextureScale);
		Assert.Equal(new Vector2(0, 0), m.mainTextureOffset);
		Host.Run(0.2f);
		Assert.Equal(new Vector2(0, 0.5f), g.GetComponent<Renderer>().material.mainTextureOffset);
	}

	[Fact]
	public void witch_end_enters_bobs_and_destroys_itself_after_nine_seconds() {
		Scene.fresh();
		GameObject g = with<witch_end>("we");
		Host.Frame();
		Assert.True(g.transform.localPosition.x > 10 && g.transform.localScale.x < 0.2f);
		Host.Run(8.8f);
		Assert.NotNull(GameObject.Find("we"));
		Assert.True(g.transform.localPosition.x < -70);
		Host.Run(0.3f);
		Assert.Null(GameObject.Find("we"));
	}

	[Fact]
	public void zaki_waits_for_the_first_tap_then_flies_off_and_destroys_itself() {
		Scene.fresh();
		game g = scene_builder.build().GetComponent<game>();
		Host.Frame();
		g.startup();
		Transform z = g.get_level_map().FindChild("zaki");
		Vector3 p = z.localPosition;
		Host.Run(1f);
		Assert.Equal(p, z.localPosition);
		Host.Tap(new Vector2(400, 240));
		Host.Run(1.5f);
		Assert.InRange(z.localPosition.x, p.x + 14.7f, p.x + 15.3f);
		Host.Run(3f);
		// The destroyed Transform converts to false through Object's bool operator.
		Assert.False(z);
	}
}
