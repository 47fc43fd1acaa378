/*
 * Each frame, snaps this object's rectangle to the tile grid of the level map's napsmap and
 * scrolls its texture sideways by uv_speed per second, keeping one texture width per tile.
 */
using UnityEngine;

public class water_surface : MonoBehaviour {

    private game _game;

    private Vector3 scale;
    private Vector3 pos;
    private float us;

    public float uv_speed;
    private float uv_offset;

	// Use this for initialization
	void Start () {

        GameObject g_game = GameObject.Find("game");
        if (g_game) _game = g_game.GetComponent<game>();
        // Authored texture repeat, read once so that later fits don't compound it.
        us = GetComponent<Renderer>().material.mainTextureScale.x;

        fit();
	}

    /// <summary>
    /// Both edges are floored to whole tiles. With tileWidth 16, x 40 and width 50, the edges 15
    /// and 65 become 0 and 64, so the width becomes 64, centred at 32. Widths below 1 are raised to
    /// 1. The texture then repeats us times per tile, which is 4 * us here, and the offset that is
    /// applied lags one frame behind uv_offset.
    /// </summary>
    private void fit()
    {
        // Without a game object, nothing changes and the texture doesn't scroll.
        if (_game == null)
            return;

        Transform lvl_map = _game.get_level_map();
        
        napsmap map = lvl_map.gameObject.GetComponent<napsmap>();

        scale = transform.localScale;
        pos = transform.localPosition;

        Vector2 map_min;
        
        map_min.x = pos.x - scale.x / 2.0f;
        map_min.y = pos.y - scale.y / 2.0f;

        Vector2 map_max;

        map_max.x = pos.x + scale.x / 2.0f;
        map_max.y = pos.y + scale.y / 2.0f;

        map_min.x /= map.tileWidth;
        map_min.y /= map.tileHeight;

        map_max.x /= map.tileWidth;
        map_max.y /= map.tileHeight;

        map_min.x = Mathf.FloorToInt(map_min.x) * map.tileWidth;
        map_min.y = Mathf.FloorToInt(map_min.y) * map.tileHeight;

        map_max.x = Mathf.FloorToInt(map_max.x) * map.tileWidth;
        map_max.y = Mathf.FloorToInt(map_max.y) * map.tileHeight;

        Vector3 new_scale = new Vector3(map_max.x - map_min.x, map_max.y - map_min.y, 1);

        if (new_scale.x < 1) new_scale.x = 1;
        if (new_scale.y < 1) new_scale.y = 1;

        transform.localScale = new_scale;
        transform.localPosition = new Vector3((map_max.x + map_min.x) / 2.0f, (map_max.y + map_min.y) / 2.0f, pos.z);

        Vector2 uv_scale = GetComponent<Renderer>().material.mainTextureScale;
        Vector2 uv_pos = GetComponent<Renderer>().material.mainTextureOffset;
       
        uv_scale.x = us * transform.localScale.x / map.tileWidth;
        uv_pos.x = uv_offset;

        GetComponent<Renderer>().material.mainTextureScale = uv_scale;
        GetComponent<Renderer>().material.mainTextureOffset = uv_pos;

        uv_offset += uv_speed * Time.deltaTime;
    }
	
	// Update is called once per frame
	void Update () {

        fit();
	}
}
