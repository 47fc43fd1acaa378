using System;
using System.Linq;
using UnityEngine;

// The engine's part: builds the scene and plays a scripted session at 60 frames a second, printing a line a
// second. Progress goes to example.prefs in the working directory, so a second run starts from it.
static class Program {
	static game g;
	static game_data d;
	static float next;


	static void frame() {
		Host.Frame();
		if(Time.realtimeSinceStartup < next)
			return;
		next += 1;
		Vector3 p = g.get_plane_pos();
		Console.WriteLine($"{Time.realtimeSinceStartup,4:0}s  state {g.get_game_state(),3}  broom {g.get_plane_state()} at ({p.x,5:0.0},{p.y,4:0.0})  " +
			$"distance {g.get_distance(),4:0.0}  mails carried {game_data.bits(d.mails_delivered())} delivered {d.stage_mails_collected()}/{d.num_mails}  " +
			$"coins {d.coins} (+{game_data.bits(d.coins_collected())} found)");
	}
	static void run(float s) { for(float t = 0; t < s - Host.step/2; t += Host.step) frame(); }
	static void until(Func<bool> done, float max) { for(float t = 0; t < max && !done(); t += Host.step) frame(); }
	// A finger held on a screen point, then lifted.
	static void tap(Vector2 at, float hold = 0.05f) {
		Host.TouchDown(at);
		run(hold);
		Host.TouchUp();
		frame();
	}

	static void Main() {
		Host.prefs_file = "example.prefs";
		d = game_data.Instance();
		g = scene_builder.build().GetComponent<game>();
		Vector2 centre = new Vector2(Screen.width/2, Screen.height/2);
		frame();
		Transform cam = GameObject.Find("camera").transform;
		Console.WriteLine("title: " + string.Join(", ", new[] {"coins", "stars", "mails", "checkpoints", "retries", "distance"}
			.Select(n => n + " " + cam.Find(n + "/num").GetComponent<TextMesh>().text)));

		until(() => g.locked_time <= 0, 10);
		Console.WriteLine("tap on the title");
		tap(centre);
		until(() => g.get_game_state() != 0, 3);
		if(g.get_game_state() == 10) {
			Console.WriteLine("world map");
			run(1);
			Console.WriteLine("tap on stage 1 of world 0");
			tap(Host.WorldToScreen(GameObject.Find("hud").transform.Find("level_selection/level0/tab/stage0/button").position));
		} else
			Console.WriteLine("first start: straight into stage 1 of world 0, with the first tip");
		Console.WriteLine("stage " + d.get_stage_name() + ": " + d.num_mails + " mails, " + d.num_coins + " coins");
		run(1.5f);

		// Take off, fly level through the pickups and the mailbox into the checkpoint hangar.
		Console.WriteLine("tap: take off");
		tap(centre);
		until(() => g.get_plane_state() == 3, 8);
		Console.WriteLine("landed on hangar " + d.current_hangar);
		run(1);
		// Take off again, climb with a held tap, level off, on to the last hangar.
		Console.WriteLine("tap: take off, then hold to climb");
		tap(centre);
		run(0.6f);
		tap(centre, 0.25f);
		until(() => g.get_game_state() != 1, 8);
		run(2);
		if(g.get_game_state() != 11)
			return;
		Console.WriteLine("tap: continue to the map");
		Transform hud = GameObject.Find("hud").transform;
		tap(Host.WorldToScreen(hud.Find("stage_results/continue").position));
		run(1);
		Console.WriteLine("tap on stage 2 of world 0, take off and hold too long: the broom stalls");
		tap(Host.WorldToScreen(hud.Find("level_selection/level0/tab/stage1/button").position));
		run(1.5f);
		tap(centre);
		run(0.5f);
		tap(centre, 1.5f);
		until(() => g.get_game_state() != 1, 6);
		if(g.get_game_state() != 999)
			return;
		Console.WriteLine("crashed: retries " + d.get_retries());
		run(2);
		Console.WriteLine("tap: retry");
		tap(Host.WorldToScreen(hud.Find("retry_ask/retry").position));
		run(1);
		Console.WriteLine("end: state " + g.get_game_state() + ", stars " + d.count_stars() + ", coins " + d.coins + ", mails delivered " + d.total_mails_delivered());
	}
}
