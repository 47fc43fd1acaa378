/*
 * Builds and edits a two-layer tile map and turns each layer into a quad mesh on a child object,
 * in play mode and in the editor. Tiles live in one ushort array, layer 1 after layer 0, each
 * value holding a 13-bit sheet index plus flip and temporary mark bits. Sheets and map bytes come
 * from Resources in Start, or in generate when reloadAndCommit is set and Update runs. Edits go
 * through set_tile_at, paste, create or load_map_data, after which GenerateTilemap rebuilds the
 * meshes; create also snapshots the array for undo.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class napsmap : MonoBehaviour {
	
	/// <summary>
	/// Setting this rebuilds at once, because the direct Update call runs generate while
	/// reloadAndCommit is set.
	/// </summary>
	public bool GenerateMeshCollider {
		set {
			_generateMeshCollider = value;
			reloadAndCommit = true;
			Update();
		}
	}

	/// <summary>
	/// Bit 0 enables layer 0 and bit 1 layer 1; a cleared bit makes get_tile_at return 0,
	/// set_tile_at and paste skip that layer, and Update hide its renderer.
	/// </summary>
	public void set_enabled_mask(int _m)
	{
		enabled_mask = _m;
	}
	
	public bool reloadAndCommit;
	
	public bool resizeMap;
	
	public bool allow_undo;
	
	public bool auto_generate;
	
	public Color color = new Color(1.0f,1.0f,1.0f,1.0f);
	
	public bool tile_set;
	
	private Transform map_sky;
	
	private bool initialized = false;
	
	//layers
	private GameObject[] layers;
	
	private Texture tiles_texture;
	private Texture col_tiles_texture;
	
	private Texture[] tiles_textures;
	private Texture[] col_tiles_textures;
	
	public void assign_tiles(int t)
	{
		// When the arrays or slot t are not loaded yet, t is stored and Update calls this once
		// more next frame; Update then resets the request to -1, dropping any second deferral.
		if(tiles_textures == null) { book_assign_tiles = t;  return; }
		if(col_tiles_textures == null) { book_assign_tiles = t;  return; }
		if(tiles_textures[t] == null) { book_assign_tiles = t;  return; }
		if(col_tiles_textures[t] == null) { book_assign_tiles = t;  return; }
		
		assign_tiles (tiles_textures[t],col_tiles_textures[t]);
	}
	
	/// <summary>
	/// Puts the sheet and the current tint on the first shared material and on both layer
	/// materials, then on each direct child napsmap, which passes it to its own children. The
	/// collision sheet is only stored for get_col_tiles.
	/// </summary>
	public void assign_tiles(Texture ttx, Texture cttx)
	{
		//assign texture
		
		this.tiles_texture = ttx;
		this.col_tiles_texture = cttx;
		
		if(this.Materials[0] != null)
		{
			this.Materials[0].mainTexture = ttx;
			this.Materials[0].color = color;
		}
		
		if(layers != null)
		{
			if(layers[0] != null)
			{
				layers[0].GetComponent<Renderer>().material.mainTexture = ttx;
				layers[0].GetComponent<Renderer>().material.color = color;
			}
			
			if(layers[1] != null)
			{
				layers[1].GetComponent<Renderer>().material.mainTexture = ttx;
				layers[1].GetComponent<Renderer>().material.color = color;
			}
		}
		
		//assign to child maps
		
		for(int i = 0; i < this.transform.childCount;i++)
		{
			napsmap map = this.transform.GetChild(i).gameObject.GetComponent<napsmap>();
			if(map)
			{
				map.assign_tiles(ttx, cttx);
			}
		}
	}
	
	public void load_tile_file(string path, int t)
	{
		// A current resolution narrower than 1024 pixels loads the sheet from tiles/IOS; the
		// collision sheet has no such variant. t is the slot, 0 to 2.
		if(Screen.currentResolution.width >= 1024)
			this.tiles_textures[t] = Resources.Load("tiles/" + path) as Texture;
		else 
			this.tiles_textures[t] = Resources.Load("tiles/IOS/" + path) as Texture;
		this.col_tiles_textures[t] = Resources.Load("tiles/c_"+path) as Texture;
	}
	
	public void load_map_file(string path, bool gen = true)
	{
		// A missing asset gives an empty map of the current size, built with gen true whatever gen
		// was passed.
		TextAsset ba = Resources.Load("maps/" + path) as TextAsset;
		if(ba)
		{
			byte[] data  = ba.bytes;
			load_map_data(data, gen);
		}
		else 
		{
			this.create(tilemapWidth,tilemapHeight,null,true);
		}
	}
	
	public void undo()
	{
		if(!this.allow_undo) return;
		
		// Swaps live tiles with the snapshot: create's save_undo overwrites undo_tiles, so the
		// pre-undo copy is written back only after create, and a second undo returns to the
		// earlier state. Counts are bytes, two per ushort.
		ushort[] temp_undo_tiles = new ushort[tilemapWidth*tilemapHeight*2];
		System.Buffer.BlockCopy(tiles,0,temp_undo_tiles,0,tilemapWidth*tilemapHeight*2*2);
		this.create (tilemapWidth, tilemapHeight, undo_tiles);
		System.Buffer.BlockCopy(temp_undo_tiles,0,undo_tiles,0,tilemapWidth*tilemapHeight*2*2);
	}
	
	public void save_undo()
	{
		if(!this.allow_undo) return;
		
		// Reallocates the snapshot when the map size changed since the last one.
		if(undo_tiles == null || undo_tiles.Length != tiles.Length)
			undo_tiles = new ushort[tilemapWidth*tilemapHeight*2];
		System.Buffer.BlockCopy(tiles,0,undo_tiles,0,tilemapWidth*tilemapHeight*2*2);
	}
	
	public ushort get_tile_at(int x, int y, int lyr)
	{
		// Disabled layers and out-of-range cells read as 0, the empty tile; the returned value
		// keeps its flip bits.
		if((enabled_mask & (1 << lyr)) == 0)
			return 0;
		if(x < 0 || x >= tilemapWidth) return 0;
		if(y < 0 || y >= tilemapHeight) return 0;
		
		// Layer lyr starts at lyr*width*height; on a 128x128 map, (3,2) in layer 1 is 3+256+16384
		// = 16643.
		return tiles[x+y*tilemapWidth+lyr*tilemapWidth*tilemapHeight];
	}
	
	public void set_tile_at(int x, int y, ushort t, int lyr)
	{
		if((enabled_mask & (1 << lyr)) == 0)
			return;
		
		// Writes outside the map or to a disabled layer are dropped silently.
		if(x < 0 || x >= tilemapWidth) return;
		if(y < 0 || y >= tilemapHeight) return;
		
		tiles[x+y*tilemapWidth+lyr*tilemapWidth*tilemapHeight] = t;
	}
	
	public ushort[] get_tiles()
	{
		return tiles;
	}
	
	/// <summary>
	/// Bits 0-12 are the sheet index (T_MASK), bit 13 a mark used only while meshing, bit 14 flip
	/// X, bit 15 flip Y; M_MASK keeps all but the mark.
	/// </summary>
	public static ushort _FLIP_X = 		16384;
	public static ushort _FLIP_Y = 		32768;
	public static ushort _MARK = 		8192;
	public static ushort T_MASK = 		8191;
	public static ushort M_MASK = 		57343;
	
	public void load_map_data(byte[] data, bool gen = true)
	{
		// Layout: two ushort dimensions, then layer 0 and layer 1 tiles, in platform byte order
		// through BlockCopy.
		ushort[] dataTiles = new ushort[(data.Length-4)/2];
		ushort[] dimensions = new ushort[2];
		
		System.Buffer.BlockCopy(data,0,dimensions,0,4);
		System.Buffer.BlockCopy(data,4,dataTiles,0,data.Length-4);
		
		ushort[] tempTiles = new ushort[tilemapWidth*tilemapHeight*2];
		
		for(int i = 0; i < 2; i++)
		for(int ty = 0; ty < dimensions[0]; ty++)
		for(int tx = 0; tx < dimensions[1]; tx++)
		{
			// Here ty walks columns up to dimensions[0] and tx rows up to dimensions[1]; cells
			// beyond the current map are cropped and uncovered ones stay 0, so a 10x5 file fills
			// columns 0-9 of rows 0-4.
			if(ty < tilemapWidth && tx < tilemapHeight)
			{
				tempTiles[i * tilemapWidth*tilemapHeight + ty+tx*tilemapWidth] = dataTiles[ty+tx*dimensions[0]+i*dimensions[0]*dimensions[1]];
			}
		}
		
		this.create(tilemapWidth,tilemapHeight,tempTiles, gen);
	}
	
	public void regenerate()
	{
		// Without tile_set this clears the map. With it, layer 0 gets x+y*width, laying out the
		// whole sheet as a palette; cell (0,0) gets 0 and stays empty.
		if(this.tile_set == false)
		{
			this.create (tilemapWidth, tilemapHeight, null);
		}
		else 
		{
			tiles = new ushort[tilemapWidth*tilemapHeight*2];
			for(int y = 0; y < tilemapHeight; y++)
			for(int x = 0; x < tilemapWidth; x++)
			{
				tiles[x+y*tilemapWidth] = (ushort)(x+y*tilemapWidth);
			}
			
			// create copies from this array into a newly allocated one, so passing tiles itself
			// still yields the filled layout.
			this.create (tilemapWidth, tilemapHeight, tiles);
			
			save_undo();
		}
	}
	
	/// <summary>
	/// Sheet size in cells across and down; UVs divide the texture by these and vertical merging
	/// steps by w_tiles.
	/// </summary>
	public int w_tiles = 16;
	public int h_tiles = 16;
	
	public bool _generateMeshCollider = true;

	/// <summary>
	/// Reload path run from Update: reloads sheets, loads the map without meshing, fills the
	/// palette when tile_set is on, meshes explicitly only when a map file was given, and reapplies
	/// textures so child maps follow.
	/// </summary>
	private void generate()
	{
		bool gtm = false;
		
		// Slots load in order 2, 1, 0; only slot 0 is applied right away.
		if(this.tile_file_3.Length > 0)
			this.load_tile_file(this.tile_file_3,2);
		if(this.tile_file_2.Length > 0)
			this.load_tile_file(this.tile_file_2,1);
		if(this.tile_file.Length > 0) 
		{
			this.load_tile_file(this.tile_file,0);
			assign_tiles(tiles_textures[0],col_tiles_textures[0]);
		}
		
		if(this.map_file.Length > 0) 
		{
			this.load_map_file(this.map_file,false);
			gtm = true;
		}
		
		if(this.tile_set)
		{
			this.regenerate();
		}
		
		if(gtm)
			GenerateTilemap();
		assign_tiles(this.tiles_texture,this.col_tiles_texture);
	}
	
	private void initialize()
	{
		// Allocates the per-layer component and mesh holders only on the first call.
		if(initialized == true) return;
		
		meshFilter = new MeshFilter[2];
		meshCollider = new MeshCollider[2];
		meshRenderer = new MeshRenderer[2];
		mesh = new Mesh[2];
		
		initialized = true;
	}
	
	// Use this for initialization
	void Start () {
		
		tiles_textures = new Texture[3];
		col_tiles_textures = new Texture[3];
		
		enabled_mask = (1 << 0) | (1 << 1);
		
		// A map whose parent or grandparent has a napsmap drops its own sheet name and takes the
		// textures that map passes down through assign_tiles.
		if(this.transform.parent != null)
		{
			napsmap pmap = this.transform.parent.gameObject.GetComponent<napsmap>();
			if(!pmap && this.transform.parent.transform.parent != null)
				pmap = this.transform.parent.transform.parent.gameObject.GetComponent<napsmap>();
			
			if(pmap)
			{
				this.tile_file = string.Empty;
			}
		}
		
		initialize();
		
		int layer_count = 0;
		layers = new GameObject[2];
		layers[0] = null;
		layers[1] = null;
		
		// Only the first two children whose names contain layer are kept, in hierarchy order;
		// missing entries stay null.
		for(int i = 0; i < this.transform.childCount; i++)
		{
			if(this.transform.GetChild(i).gameObject.name.Contains("layer"))
			{
				layers[layer_count] = this.transform.GetChild(i).gameObject;
				
				layer_count++;
				
				if(layer_count >= 2)
				{
					break;
				}
			}
		}
		
		if(this.tile_file_3.Length > 0)
			this.load_tile_file(this.tile_file_3,2);
		if(this.tile_file_2.Length > 0)
			this.load_tile_file(this.tile_file_2,1);
		if(this.tile_file.Length > 0) 
		{
			this.load_tile_file(this.tile_file,0);
			assign_tiles(tiles_textures[0],col_tiles_textures[0]);
		}
		
		if(this.map_file.Length > 0) 
		{
			// Unlike generate, the map is meshed here as it loads.
			this.load_map_file(this.map_file,true);
		}
		
		if(this.tile_set)
		{
			this.regenerate();
		}
		
		if(this.auto_generate)	GenerateTilemap();
	}
	
	private int book_assign_tiles = -1;
	private int enabled_mask = 3;
	
	public string map_file = "";
	public string tile_file = "";
	public string sky_file = "";
	
	public Transform sky_prefab = null;
	
	public string tile_file_2 = "";
	public string sky_file_2 = "";
	
	public Transform sky_prefab_2 = null;
	
	public string tile_file_3 = "";
	public string sky_file_3 = "";
	
	public Transform sky_prefab_3 = null;
	
	public int tilemapWidth = 128;
	public int tilemapHeight = 128;
	
	public float tileWidth = 0.5f;
	public float tileHeight = 0.5f;
	
	private float BleedingOffset = 0.0006f;
	
	public float[] layers_z;
	
	public Material[] Materials;
	
	ushort[] tiles;
	ushort[] undo_tiles;
	
	MeshFilter[] meshFilter;
	MeshCollider[] meshCollider;
	MeshRenderer[] meshRenderer;
	
	Mesh[] mesh;
	
	public void create_sky(int sk)
	{
		// Replaces any earlier sky. Nothing is created unless sky_prefab is set, even for index 1
		// or 2, which need their own prefab as well; other indices create nothing.
		if(map_sky)
			Destroy(map_sky.gameObject);
		map_sky = null;
		
		if(sky_prefab)
		{
			switch(sk)
			{
			case 0:
				map_sky = Instantiate(sky_prefab,new Vector3(0,0,0),new Quaternion(0,0,0,0)) as Transform;
				break;
			case 1:
				if(sky_prefab_2) map_sky = Instantiate(sky_prefab_2,new Vector3(0,0,0),new Quaternion(0,0,0,0)) as Transform;
				break;
			case 2:
				if(sky_prefab_3) map_sky = Instantiate(sky_prefab_3,new Vector3(0,0,0),new Quaternion(0,0,0,0)) as Transform;
				break;
			}
			if(!map_sky) return;
			
			// The sky becomes a child placed 100 units along z, and each skypiece child gets the
			// sky file matching the index.
			map_sky.transform.parent = transform;
			map_sky.transform.localPosition = new Vector3(0,0,100);
			
			for(int i= 0; i < map_sky.childCount;i++)
			{
				skypiece sp = map_sky.transform.GetChild(i).GetComponent<skypiece>();
				if(sp)
				{
					switch(sk)
					{
						case 0:
						sp.sky_file = this.sky_file;
						break;
						case 1:
						sp.sky_file = this.sky_file_2;
						break;
						case 2:
						sp.sky_file = this.sky_file_3;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Copies a w by h block to (px,py), clipped to the map. Cells whose index bits are 0 are
	/// skipped, so empty cells leave the map unchanged, while non-zero ones bring their flip bits.
	/// </summary>
	public void paste(int w, int h, int px, int py, ushort[] tl, int lyr, bool from_map)
	{
		if(tl == null) return;
		
		if(this.tiles != null)
		{
			// With from_map, tl holds both layers in map layout with layer 1 at offset w*h, and
			// each enabled layer is copied; otherwise tl is one layer written into lyr.
			if(from_map)
			{
				for(int lyr1 = 0; lyr1 < 2; lyr1++)
				for(int y = 0; y < h;y++)
				for(int x = 0; x < w;x++)
				{
					if((enabled_mask & (1 << lyr1)) == 0)
						continue;
					
					int xx = (px+x);
					if(xx >= tilemapWidth) continue;
					if(xx < 0) continue;
					int yy = (py+y);
					if(yy < 0) continue;
					if(yy >= tilemapHeight) continue;
					
					int curTile = tl[x+y*w+lyr1*w*h] & T_MASK;
					
					if(curTile != 0)
						tiles[xx+yy*this.tilemapWidth+lyr1*tilemapWidth*tilemapHeight] = tl[x+y*w+lyr1*w*h];
				}
			}
			else
			{
				if((enabled_mask & (1 << lyr)) == 0)
					return;
				
				for(int y = 0; y < h;y++)
					for(int x = 0; x < w;x++)
				{
					int xx = (px+x);
					if(xx >= tilemapWidth) continue;
					if(xx < 0) continue;
					int yy = (py+y);
					if(yy < 0) continue;
					if(yy >= tilemapHeight) continue;
					
					int curTile = tl[x+y*w] & T_MASK;
					
					if(curTile != 0)
						tiles[xx+yy*this.tilemapWidth+lyr*tilemapWidth*tilemapHeight] = tl[x+y*w];
				}
			}
		}
		
		// Both layer meshes are rebuilt after each paste.
		GenerateTilemap();
	}
	
	/// <summary>
	/// Replaces the map with a new w by h array. A null tl leaves it all zero; otherwise tl must
	/// supply w*h*2 values covering both layers. The result becomes the undo snapshot.
	/// </summary>
	public void create(int w, int h, ushort[] tl, bool gen = true)
	{
		this.tilemapWidth = w;
		this.tilemapHeight = h;
		
		tiles = new ushort[w*h*2];
		
		if(tl == null) 
		{
		}
		else
		{
			System.Buffer.BlockCopy(tl,0,tiles,0,w*h*2*2);
		}
		
		save_undo();
		
		if(gen)
			GenerateTilemap();
	}
	
	void Update()
	{
		// Keeps layer renderer visibility in step with enabled_mask and pushes color to both layer
		// materials each frame.
		if(layers != null)
		{
			if(layers[0])
			{
				if((enabled_mask & (1 << 0)) == 0)
				{
					layers[0].GetComponent<Renderer>().enabled = false;
				}
				else
				{
					layers[0].GetComponent<Renderer>().enabled = true;
				}
			}
			
			if(layers[1])
			{
				if((enabled_mask & (1 << 1)) == 0)
				{
					layers[1].GetComponent<Renderer>().enabled = false;
				}
				else
				{
					layers[1].GetComponent<Renderer>().enabled = true;
				}
			}
			
			if(layers[0] != null)
			{
				layers[0].GetComponent<Renderer>().material.color = color;
			}
			
			if(layers[1] != null)
			{
				layers[1].GetComponent<Renderer>().material.color = color;
			}
		}
		
		// Services a deferred assign_tiles request.
		if(book_assign_tiles != -1)
		{
			this.assign_tiles(book_assign_tiles);
			book_assign_tiles = -1;
		}
		
		if(reloadAndCommit == true)
		{
			generate();
			reloadAndCommit = false;
		}
		
		if(resizeMap == true)
		{
			resizeMap = false;
		}
	}
	
	/// <summary>
	/// Rebinds layers to the first two layer children and resets their positions; with none, two
	/// empty children named layer are created. With only one such child, only layer 0 is meshed.
	/// </summary>
	public void GenerateTilemap()
	{
		initialize();
		
		int layer_count = 0;
		layers = new GameObject[2];
		layers[0] = null;
		layers[1] = null;
		
		for(int i = 0; i < this.transform.childCount; i++)
		{
			if(this.transform.GetChild(i).gameObject.name.Contains("layer"))
			{
				layers[layer_count] = this.transform.GetChild(i).gameObject;
				layers[layer_count].transform.localPosition = new Vector3(0,0,0);
				
				layer_count++;
				
				if(layer_count >= 2)
				{
					break;
				}
			}
		}
		
		if(layer_count <= 0)
		{
			layers[0] = new GameObject();
			layers[1] = new GameObject();
			
			layers[0].transform.parent = this.transform;
			layers[1].transform.parent = this.transform;
			
			layers[0].transform.localPosition = new Vector3(0,0,0);
			layers[1].transform.localPosition = new Vector3(0,0,0);
			
			layers[0].name = "layer";
			layers[1].name = "layer";
		}
		
		if(layers[0] != null)
		{
			GenerateTilemap(layers[0].transform,0,_generateMeshCollider);
		}
		
		if(layers[1] != null)
		{
			GenerateTilemap(layers[1].transform,1,_generateMeshCollider);
		}
	}
	
	public void GenerateTilemap(Transform t, int layer, bool mesh_collision)
	{
		// Replaces the MeshFilter and destroys the old mesh with DestroyImmediate, which also
		// works in edit mode; the collider is then added, kept or removed to match mesh_collision.
		if(t.gameObject.GetComponent<MeshFilter>() != null)
		{
			GameObject.DestroyImmediate(t.gameObject.GetComponent<MeshFilter>());
			if(mesh[layer]) GameObject.DestroyImmediate(mesh[layer]);
			mesh[layer] = null;
		}
		meshFilter[layer] = t.gameObject.AddComponent<MeshFilter>();
		mesh[layer] = new Mesh();
		
		if(t.gameObject.GetComponent<MeshCollider>() == null) 
		{
			if(mesh_collision)
				meshCollider[layer] = t.gameObject.AddComponent<MeshCollider>();
		}
		else
		{
			if(!mesh_collision)
			{
				GameObject.DestroyImmediate(t.gameObject.GetComponent<MeshCollider>());
				meshCollider[layer] = null;
			}
			else if(mesh_collision)
				meshCollider[layer] = t.gameObject.GetComponent<MeshCollider>();
		}
		
		if(t.gameObject.GetComponent<MeshRenderer>() == null)
		{
			// Shadows are turned off only on renderers created here.
			meshRenderer[layer] = t.gameObject.AddComponent<MeshRenderer>();
			
			meshRenderer[layer].castShadows = false;
			meshRenderer[layer].receiveShadows = false;
		}
		else meshRenderer[layer] = t.gameObject.GetComponent<MeshRenderer>();
		
		List<Vector3> newVertices = new List<Vector3>();
		List<Vector2> newUVs = new List<Vector2>();
		Dictionary<int, List<int>> newTriangles = new Dictionary<int, List<int>>();
		
		float curZC = 0;
		
		if(layers_z != null) curZC = layers_z[layer];
		
		// Cell size in UV units; it stays 0 without a textured first material, so every UV lands
		// near one point.
		float tex_width = 0.0f;
		float tex_height = 0.0f;
		
		if(this.Materials.Length > 0)
			if(this.Materials[0])
				if(Materials[0].mainTexture)
		{
			tex_width = (1.0f/w_tiles);
			tex_height = (1.0f/h_tiles);
		}
		
		// Each UV rectangle is inset by this on every side so edge texels of neighbouring sheet
		// cells are not sampled.
		float BLEED_OFFSET = this.BleedingOffset;
		
		int submesh = 0;
		newTriangles.Add(submesh,new List<int>());
		
		int index = -1;
		
		float ux,ux2,uy,uy2,q;
		
		// Offset that centres the map horizontally; a 128x128 map of 0.5 tiles gives (-32, 31.5,
		// 0).
		Vector3 workTL = new Vector3(-tileWidth*tilemapWidth/2,tileHeight*(tilemapHeight-2)/2,0);
		
		int add = layer*tilemapWidth*tilemapHeight;
		
		// Clears stale marks so every tile starts unvisited.
		for(int i = 0; i < (tilemapHeight*tilemapWidth);i++)
		{
			tiles[i+add] &= M_MASK;
		}
		
		for(int y = 0; y < tilemapHeight;y++)
		{
			
			ushort tw = 1;
			ushort th = 1;
			
			for(int x = 0; x < tilemapWidth;x++)
			{
				bool fx = false, fy = false;
				
				ushort w = tiles[x+tilemapWidth*y+add];
				// A marked tile already belongs to an earlier merged quad.
				if(((w & _MARK) == _MARK)) continue;
				ushort f = (ushort)(w & T_MASK);
				
				if((w & _FLIP_X) == _FLIP_X)
					fx = true;
				if((w & _FLIP_Y) == _FLIP_Y)
					fy = true;
				
				if(f == 0) continue;
				
				tw = 1; th = 1;
				
				// Greedy merge, skipped when tile_set: tiles join one quad only if they are also
				// neighbours on the sheet, so one UV rectangle covers them.
				if(!this.tile_set)
				{
					ushort of = (ushort)(w & T_MASK);
					
					// Extends right while the next tile is non-empty, unmarked, has the same flip
					// X state and an index one higher (one lower when flipped); 5,6,7 gives tw 3.
					for(int dx = 1; dx < tilemapWidth-x; dx++)
					{
						ushort of2 = tiles[add+x+dx+tilemapWidth*y];
						
						if(fx & ((of2 & _FLIP_X) == 0)) break;
						if(!fx & !((of2 & _FLIP_X) == 0)) break;
						if(of2 == 0) break;
						if((of2 & _MARK) == _MARK) break;
						of2 &= T_MASK;
						
						if(!fx) {
						if(of2 != of+1) {
							break;
						}}
						else {
						if(of2 != of-1) {
							break;
						}}
						
						of = of2;
						tw++;
					}
					
					// Adds rows while each of the tw cells equals the cell above plus w_tiles
					// (minus when fy). Flip bits stay in the compared values, so rows with other
					// flips stop growth. With w_tiles 16, 21,22,23 under 5,6,7 gives th 2. The
					// bound stops before the last map row.
					for(int dy = 1; dy < tilemapHeight-y-1; dy++)
					{
						bool fits = true;
						for(int dx = 0; dx < tw; dx++)
						{
							ushort of1 = (ushort)(tiles[add+x+dx+tilemapWidth*(y+dy-1)] & M_MASK);
							ushort of2 = (ushort)(tiles[add+x+dx+tilemapWidth*(y+dy)] & M_MASK);
							
							if((of1 & _MARK) == _MARK) {fits = false; break;}
							if((of2 & _MARK) == _MARK) {fits = false; break;}
							
							if(!fy && of2 != of1+w_tiles)
							{ fits = false; break;}
							
							if(fy && of2 != of1-w_tiles)
							{ fits = false; break;}
						}
						
						if(fits)
						{
							th++;
						}
						else
						{
							break;
						}
					}
					
					// Marks the whole tw by th block so later cells skip it.
					for(int dy = 0; dy < th; dy++)
					for(int dx = 0; dx < tw; dx++)
					{
						tiles[add+x+dx+(y+dy)*tilemapWidth] |= _MARK;
					}
				}
				
				// Rows run downward: TL holds the lower edge at row y+th-1 and BR the upper edge
				// at row y; with tile height 0.5, y 2 and th 2 give -1.5 and -0.5 before workTL.
				Vector3 TL = new Vector3(x*tileWidth,-(tileHeight*(y+(th-1))),0);
				Vector3 BR = TL + new Vector3(tileWidth*(tw),tileHeight*(th),0);
				
				TL += workTL;
				BR += workTL;
				
				Vector3 _TL = new Vector3(TL.x,TL.y,curZC);
				Vector3 _TR = new Vector3(BR.x,TL.y,curZC);
				
				Vector3 _BL = new Vector3(TL.x,BR.y,curZC);
				Vector3 _BR = new Vector3(BR.x,BR.y,curZC);
				
				newVertices.Add(_TL);
				newVertices.Add(_TR);
				newVertices.Add(_BL);
				newVertices.Add(_BR);
				
				// index is the last vertex added, starting at -1 so the first quad uses 0-3; the
				// triangles are (TL, BL, TR) and (TR, BL, BR).
				index += 4;
				
				{
				newTriangles[submesh].Add(index-3);
				newTriangles[submesh].Add(index-1);
				newTriangles[submesh].Add(index-2);
				
				newTriangles[submesh].Add(index-2);
				newTriangles[submesh].Add(index-1);
				newTriangles[submesh].Add(index-0);
				}
				
				// A flipped run was built with falling indices, so f moves to the block's lowest
				// sheet column or row; 7,6,5 with tw 3 gives 5.
				if(fx)
				{
					f = (ushort)(f - (tw-1));
				}
				
				if(fy)
				{
					f = (ushort)(f - ((th-1)*w_tiles));
				}
				
				// Sheet row 0 is at the top of the texture: with a 16x16 sheet, f 21, tw 3 and th
				// 2 give u 0.3125 to 0.5 and v 0.8125 to 0.9375, each inset by the bleed offset.
				ux = (tex_width*(f%w_tiles))+BLEED_OFFSET;
				ux2 = (tex_width*(f%w_tiles))+tex_width*tw-BLEED_OFFSET;
				
				uy = (1.0f-(tex_height*th)-(tex_height*(f/w_tiles))+BLEED_OFFSET);
				uy2 = (1.0f-(tex_height*th)-(tex_height*(f/w_tiles))+(tex_height*th)-BLEED_OFFSET);
				
				// Swapping the edges mirrors the texture across the quad.
				if(fx)
				{
					q = ux;
					ux = ux2;
					ux2 = q;
				}
				
				if(fy)
				{
					q = uy;
					uy = uy2;
					uy2 = q;
				}
				
				// Order matches the vertices: the lower edge gets uy and the upper edge uy2.
				newUVs.Add(new Vector2(ux, uy));
				newUVs.Add(new Vector2(ux2, uy));
				
				newUVs.Add(new Vector2(ux, uy2));
				newUVs.Add(new Vector2(ux2, uy2));
			}
		}
		
		// Vertices are set before triangles, which index into them.
		mesh[layer].vertices = newVertices.ToArray();
		mesh[layer].uv = newUVs.ToArray();
		mesh[layer].triangles = newTriangles[submesh].ToArray();
		
		meshFilter[layer].mesh = mesh[layer];
		
		mesh[layer].RecalculateNormals();
		mesh[layer].RecalculateBounds();
		
		mesh[layer].Optimize();
		
		// The component setup above added or fetched this collider whenever mesh_collision is
		// true.
		if(mesh_collision)
		{
			meshCollider[layer].sharedMesh = null;
			meshCollider[layer].sharedMesh = mesh[layer];
		}
		
		// Every shared material is assigned, though the mesh has a single submesh.
		meshRenderer[layer].materials = Materials;
		
		// Clears marks again so stored tiles carry no mark bit outside this method.
		for(int i = 0; i < (tilemapHeight*tilemapWidth);i++)
		{
			tiles[i+add] &= M_MASK;
		}
	}
	
	public Texture get_col_tiles()
	{
		return this.col_tiles_texture;
	}
	
	public Texture get_tex_tiles()
	{
		return this.tiles_texture;
	}
}
