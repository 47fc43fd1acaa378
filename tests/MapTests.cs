/*
 * Tests for napsmap: one writes a small map file into a temporary resources folder and checks the
 * quads and UVs built for each layer. The others check tile sets from the built scene or from
 * registered textures, the stage end and growing the map.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Job 6: a map file loads into two layers whose runs of tiles become quads with the right UVs.
[Collection("scene")]
public class MapTests {
	[Fact]
	public void map_file_becomes_two_layers_of_quads() {
		Scene.fresh();
		string dir = Path.Combine(Path.GetTempPath(), "mapres" + Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(dir, "maps"));
		Directory.CreateDirectory(Path.Combine(dir, "tiles", "IOS"));
		// The image files can be empty, since Resources.Load here turns any image file into a
		// blank texture found by name.
		File.WriteAllText(Path.Combine(dir, "tiles", "IOS", "t.png"), "");
		File.WriteAllText(Path.Combine(dir, "tiles", "c_t.png"), "");
		// 4x4, layer 0: tiles 1,2,3 in a row at (0,0); layer 1: tile 5 flipped in x at (1,2)
		ushort[] data = new ushort[2 + 32];
		data[0] = 4; data[1] = 4;
		data[2] = 1; data[3] = 2; data[4] = 3;
		// Cells follow the two size values layer by layer, at x + y × width, so layer 1's cell (1,
		// 2) is at 2 + 16 + 1 + 8 = 27.
		data[2 + 16 + 1 + 2 * 4] = (ushort)(5 | napsmap._FLIP_X);
		byte[] bytes = new byte[data.Length * 2];
		Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
		File.WriteAllBytes(Path.Combine(dir, "maps", "m.bytes"), bytes);
		Host.resources_folder = dir;

		napsmap map = new GameObject("map").AddComponent<napsmap>();
		map.tilemapWidth = 4; map.tilemapHeight = 4;
		map.map_file = "m"; map.tile_file = "t";
		map.Materials = new Material[] { new Material() };
		Host.Frame();

		Mesh a = map.transform.GetChild(0).GetComponent<MeshFilter>().mesh;
		Mesh b = map.transform.GetChild(1).GetComponent<MeshFilter>().mesh;
		// t is one tile's width in a sheet 16 tiles wide, and bl is the inset at each UV edge.
		float t = 1f / 16, bl = 0.0006f;
		Assert.Equal(4, a.vertices.Length);
		Assert.Equal(6, a.triangles.Length);
		// The run of tiles 1 to 3 merges into one quad: cells are 0.5 wide and the 4 by 4 map is
		// centred, so row 0 spans x from -1 to 0.5 and y from 0.5 to 1.
		Assert.Equal(new Vector3(-1, 0.5f, 0), a.vertices[0]);
		Assert.Equal(new Vector3(0.5f, 1, 0), a.vertices[3]);
		Assert.Equal(new Vector2(t + bl, 1 - t + bl), a.uv[0]);
		Assert.Equal(new Vector2(4 * t - bl, 1 - bl), a.uv[3]);
		Assert.Equal(4, b.vertices.Length);
		// For the x-flipped tile 5, the first corner takes the right UV edge, 6t - bl, and the
		// next corner takes the left, 5t + bl.
		Assert.Equal(new Vector2(6 * t - bl, 1 - t + bl), b.uv[0]);
		Assert.Equal(new Vector2(5 * t + bl, 1 - t + bl), b.uv[1]);
		Assert.Equal(new Vector3(-0.5f, -0.5f, 0), b.vertices[0]);
		Assert.Equal(5 | napsmap._FLIP_X, map.get_tile_at(1, 2, 1));
		Directory.Delete(dir, true);
	}

	[Fact]
	public void the_scene_stage_applies_its_placeholder_tiles_and_its_end_is_closed() {
		Scene.fresh();
		game g = scene_builder.build().GetComponent<game>();
		Host.Frame();
		g.startup();
		Host.Frame();
		Assert.NotNull(g.get_map().get_tex_tiles());
		control c = GameObject.Find("plane").GetComponent<control>();
		c.place(new Vector3(20, 4.5f, 0), 0, 9, 1);
		Host.Run(1.5f);
		Assert.Equal(999, g.get_game_state());
		Assert.InRange(c.get_pos().x, 27.5f, 29);
	}

	[Fact]
	public void a_later_tile_set_applies_without_its_sky_and_the_map_can_grow() {
		Scene.fresh();
		Texture2D t = new Texture2D(64, 64);
		// Registered paths are found before any file, so no resources folder is needed.
		foreach (string p in new[] { "tiles/b", "tiles/IOS/b", "tiles/c_b" }) Host.Register(p, t);
		napsmap map = new GameObject("map").AddComponent<napsmap>();
		map.tile_file_2 = "b";
		map.sky_prefab = Host.MakePrefab(new GameObject("sky").transform);
		map.allow_undo = true;
		map.Materials = new Material[] { new Material() };
		Host.Frame();
		// Set 1 applies though set 0 never did; it has no sky prefab, so no sky.
		map.assign_tiles(1);
		map.create_sky(1);
		Host.Frame();
		Assert.Same(t, map.get_tex_tiles());
		Assert.Equal(0, map.transform.childCount);
		map.create(4, 4, null, false);
		map.create(8, 8, null, false);
		// Two layers of 8 by 8 cells give 128 tiles after growing.
		Assert.Equal(8 * 8 * 2, map.get_tiles().Length);
	}
}
