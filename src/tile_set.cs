/*
 * Groups a tile file string and sky file string with a sky prefab Transform.
 */
using UnityEngine;

public class tile_set {


    public string tile_file;
    public string sky_file;
    public Transform sky_prefab;
}
