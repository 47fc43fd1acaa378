/*
 * Builds a flat, nine-patch quad mesh when the object starts. Each frame it pushes a wind vector
 * into the game while the plane is inside the object's scaled rectangle, and scrolls the material
 * texture along the zone's angle. Start finds the object named "game", then generate fills the
 * vertex, UV and colour lists through add_quad, copies them into a new Mesh and hands it to a
 * fresh MeshFilter. If no "game" object exists, _game stays null: no wind is applied, but the
 * texture still scrolls.
 */
using UnityEngine;
using System.Collections.Generic;

public class wind_zone : MonoBehaviour {
	private game _game;
	private game_data _gamedata;
	public float speed = 2.0f;
	public float angle = 0;
	private float offset;
	/// <summary>
	/// Starts at -1 so that after the first add_quad adds 4 it holds 3, the index of that quad's
	/// last vertex. The offsets -3 to 0 then give vertex indices 0 to 3.
	/// </summary>
	private float triangleFaces = -1;
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private Mesh mesh;
	private List<Vector3> vertices;
	private List<Vector2> uvs;
	private List<Color> colors;
	private Dictionary<int, List<int>> submeshesTriangles;

	/// <summary>
	/// Optional component. When present, its angle is added to the wind direction but not to the
	/// texture scroll.
	/// </summary>
	private dynamic_object dobj;

	void Start ()
	{
		GameObject g = GameObject.Find ("game");
		if (g) {
			_game = g.GetComponent<game> ();
		}

		_gamedata = game_data.Instance ();
		
		generate();

		dobj = this.gameObject.GetComponent<dynamic_object>();
	}

	void Update()
	{
		offset += speed * Time.deltaTime;
		// Wrapping keeps offset within 0 to 100. With speed 2 it wraps every 50 seconds.
		offset %= 100.0f;
		if( _game != null )
		{
			Vector3 ppos = _game.get_plane_pos();
			// The zone is treated as a rectangle centred on the position, with half-extents of
			// half the local scale. For example, with scale x of 10 at x = 0, a plane at x = 4.9
			// is inside and one at x = 5 is not.
			if( Mathf.Abs (ppos.x - transform.position.x) < transform.localScale.x / 2.0f )
			{
				if( Mathf.Abs (ppos.y - transform.position.y) < transform.localScale.y / 2.0f )
				{
            		Vector2 w;
					float ang = angle * Mathf.Deg2Rad;
					if( dobj )
					{
						ang += dobj.get_angle () * Mathf.Deg2Rad;
					}
					// The wind vector always has length speed. For example, an angle of 90 with no
					// dobj and a speed of 2 gives (0, 2).
					w.x = Mathf.Cos (ang) * speed;
					w.y = Mathf.Sin (ang) * speed;
					_game.add_wind ( w );
				}
			}
		}
		// The negated offset scrolls the texture against the angle direction at a rate set by
		// speed.
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(
			Mathf.Cos (angle * Mathf.Deg2Rad ) * -offset,
			Mathf.Sin (angle * Mathf.Deg2Rad) * -offset
		);
	}

    private void generate()
    {
        if (gameObject.GetComponent<MeshFilter>() != null)
        {
            // The old filter is removed right away, not at the end of the frame, so the filter
            // added next is the only one the mesh is assigned to.
            DestroyImmediate(gameObject.GetComponent<MeshFilter>());
            mesh = null;
        }

        meshFilter = gameObject.AddComponent<MeshFilter>();
        mesh = new Mesh();
        if (gameObject.GetComponent<MeshRenderer>() == null)
        {
            meshRenderer =  gameObject.AddComponent<MeshRenderer>();
        }
        else
        {
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
        }
        meshRenderer.castShadows = false;
        meshRenderer.receiveShadows = false;

        // Initialize lists
        vertices = new List<Vector3>();
        uvs = new List<Vector2>();
        colors = new List<Color>();
        submeshesTriangles = new Dictionary<int, List<int>>();
        submeshesTriangles.Add(0, new List<int>());

		// With ops at 0.5, the whole mesh spans -0.5 to 0.5, a unit square that matches the
		// localScale test in Update. The inner square spans -0.25 to 0.25, and per maps it to UVs
		// 0.25 to 0.75.
		float sc = 0.5f;
		float per = 0.25f;

		float ops = 0.5f;

		// The centre quad is fully opaque at all four corners.
		add_quad (-sc*ops,-sc*ops,sc*ops,sc*ops, per,per,1-per,1-per,	new Color (1.0f, 1.0f, 1.0f, 1.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f));
		// Corner quads pass the outer corner as (x1, y1) and the inner corner as (x2, y2). Only
		// cl3, which lands on the inner vertex p3, is opaque, so alpha fades out toward the outer
		// corner.
		add_quad (-1*ops,-1*ops,-sc*ops,-sc*ops, 0,0,per,per,	new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f));
		add_quad ( 1*ops,-1*ops, sc*ops,-sc*ops, 1,0,1-per,per,	new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f));
		add_quad (-1*ops, 1*ops,-sc*ops, sc*ops, 0,1,per,1-per,	new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f));
		add_quad ( 1*ops, 1*ops, sc*ops, sc*ops, 1,1,1-per,1-per,	new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f));
		// The top and bottom edge quads have y2 on the inner side, so cl2 and cl3, the two
		// vertices at y2, are opaque.
		add_quad (-sc*ops,-1*ops, sc*ops,-sc*ops, per,0,1-per,per,	new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f));
		add_quad (-sc*ops, 1*ops, sc*ops, sc*ops, per,1,1-per,1-per,	new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f));
		// The side edge quads have x2 on the inner side, so cl1 and cl3 are opaque.
		add_quad (-1*ops,-sc*ops,-sc*ops, sc*ops, 0,per,per,1-per,	new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f));
		add_quad ( 1*ops,-sc*ops, sc*ops, sc*ops, 1,per,1-per,1-per,	new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f), new Color (1.0f, 1.0f, 1.0f, 0.0f), new Color (1.0f, 1.0f, 1.0f, 1.0f));

        // Copy vertices into the mesh
        mesh.vertices = vertices.ToArray();
        
        // Assign uvs to the mesh
        mesh.uv = uvs.ToArray();

        // Assign colors to the mesh
        mesh.colors = colors.ToArray();
        
        // Every quad writes into submesh 0, so its list holds all the triangles.
        mesh.triangles = submeshesTriangles[0].ToArray();
        
        // Assign mesh to the filter
        meshFilter.mesh = mesh;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
    }

    /// <summary>
    /// Adds the four vertices, UVs and colours in the same order (p0, p1, p2, p3), so index i means
    /// the same vertex in each list. It also adds the two triangles (p0, p2, p1) and (p1, p2, p3).
    /// For the first call, triangleFaces goes from -1 to 3 and the indices are 0,2,1,1,2,3.
    /// </summary>
    private void add_quad(float x1, float y1, float x2, float y2, float u0, float v0, float u1, float v1, Color cl0, Color cl1, Color cl2, Color cl3)
    {
        Vector3 p0 = new Vector3(x1, y1, 0);
        Vector3 p1 = new Vector3(x2, y1, 0);
        Vector3 p2 = new Vector3(x1, y2, 0);
        Vector3 p3 = new Vector3(x2, y2, 0);
        
        vertices.Add(p0);
        vertices.Add(p1);
        vertices.Add(p2);
        vertices.Add(p3);
        
        triangleFaces += 4;
        submeshesTriangles[0].Add(((int)triangleFaces) - 3);
        submeshesTriangles[0].Add(((int)triangleFaces) - 1);
        submeshesTriangles[0].Add(((int)triangleFaces) - 2);
        submeshesTriangles[0].Add(((int)triangleFaces) - 2);
        submeshesTriangles[0].Add(((int)triangleFaces) - 1);
        submeshesTriangles[0].Add((int)triangleFaces);

        uvs.Add(new Vector2(u0, v0));
        uvs.Add(new Vector2(u1, v0));
        uvs.Add(new Vector2(u0, v1));
        uvs.Add(new Vector2(u1, v1));

        colors.Add(cl0);
        colors.Add(cl1);
        colors.Add(cl2);
        colors.Add(cl3);
    }
}
