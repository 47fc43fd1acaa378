/*
 * Bobs a pickup up and down and, once the plane's position falls within its scale on both axes,
 * spawns a star effect, tells the game and hides itself.
 */
using UnityEngine;
/// <summary>
/// Reward bit 4 destroys the pickup; the sine term swings it up to 0.25 units from its start
/// position, with z pinned at 5, and taken blocks a second collection.
/// </summary>
public class free_hourglass : MonoBehaviour {private game_data _gamedata;private game _game;private Vector3 pos;private bool taken;void Start () {GameObject g_game=GameObject.Find("game");if(g_game)_game=g_game.GetComponent<game>();_gamedata=game_data.Instance();pos=transform.localPosition;}void Update () {Vector3 plane_pos=new Vector3(0,0,0);if(_game!=null){plane_pos=_game.get_plane_pos();}transform.localPosition=new Vector3(pos.x,pos.y+Mathf.Sin(Time.realtimeSinceStartup*5)*0.25f,5);if((_gamedata.rewards&4)!=0) Destroy(gameObject);if(taken==false){if( Mathf.Abs(plane_pos.x-transform.position.x)<transform.localScale.x){if( Mathf.Abs(plane_pos.y-transform.position.y)<transform.localScale.y){Transform _ptc; _ptc=Instantiate(_game.ptc_stars_prefab,new Vector3(0,0,0),new Quaternion(0,0,0,0)) as Transform; _ptc.transform.localPosition=transform.position;_ptc.name="ptc";  _game.get_free_hourglass();taken=true;gameObject.SetActive(false);}}}}}
