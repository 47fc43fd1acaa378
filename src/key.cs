/*
 * Drives a collectible key that wobbles, greys out once collected and, when the plane overlaps it,
 * reports its id to the game component, stops its own particles, spawns a star burst and plays a
 * sound.
 */
using UnityEngine;

public class key : MonoBehaviour {
    
    private float timer;
    public bool hud;
    public bool collected;
    private game _game;
    private game_data _gamedata;
    
    /// <summary>
    /// Stays -1 until set_id is called, and that value is what key_collect would receive.
    /// </summary>
    private int id=-1;
    public void set_id(int _id){
        id=_id;
    }
    public int get_id(){
        return id;
    }
    
    
	void Start () {
        GameObject go_game = GameObject.Find("game");
       // Without an object named game the key still wobbles but can never be collected.
       if(go_game) _game = go_game.GetComponent<game>();    
        
        _gamedata = game_data.Instance();
        
        Debug.Log("start key");
	}
	
    
	void Update () {
        
        timer += Time.deltaTime;
        
        transform.localRotation = Quaternion.Euler(0,0,Mathf.Sin(timer*4)*3.5f);
        
        Vector3 pp = new Vector3(0,0,0);
        if(_game!=null) pp = _game.get_plane_pos();
        
        if(collected){
            GetComponent<Renderer>().material.color = new Color(.5f,.5f,.5f,0.25f);    
            
        }else{
            GetComponent<Renderer>().material.color = new Color(1,1,1,1);            
        }
        
        // Collection needs a found game, a state other than 999, a non-HUD key not yet collected,
        // and game_data reporting zero keys collected.
        if(_game!=null && _game.get_game_state()!=999 && hud==false && collected==false && _gamedata.keys_collected()==0){
        // Overlap is tested per axis against the key's scale, e.g. scale 1 at x 3 accepts plane x
        // strictly between 2 and 4.
        if(Mathf.Abs(pp.x-transform.position.x) < transform.localScale.x){
            if(Mathf.Abs(pp.y-transform.position.y) < transform.localScale.y){
                Debug.Log("collect key");
                collected = true;
                
                if(_game!=null){
                    _game.key_collect(id);
                    
                    Transform child = transform.FindChild("ptc");
                    if(child) child.gameObject.GetComponent<ParticleSystem>().Stop();                        
                    
                    Transform childPtc = Instantiate(_game.ptc_stars_prefab, new Vector3(0,0,0), new Quaternion(0,0,0,0)) as Transform;
                    childPtc.transform.localPosition =transform.position;
                    
                    childPtc.gameObject.name = "ptc";
                    
                    _game.GetComponent<AudioSource>().PlayOneShot(_game.snd_key);
                }                
                
            }
        }
        }
           
	}
	
}
