/*
 * Drives one stage tile on the stage-select map, made of a button and three star children. Start
 * finds the "game" object, the button and the stars. Update plays an optional unlock pop on the
 * button and reports the tile's position to the HUD while current is set. Through update_stuff, it
 * also refreshes the button alpha and the stars every frame.
 */
using UnityEngine;

public class stageframe : MonoBehaviour {
	
	public Transform ptc_prefab;
	
	floating_button btn;
	
	Transform[] stars;
	
	bool first;
	
	float _scale = 1;
	
	Vector2 scale;
	Vector3 pos;
	
	game _game;
	
	public int stars_mask = 0;
	public bool locked = false;
	public bool lv_locked = false;
	public int stage_state = 0;
	public int id = 0;
	public int lv_id = 0;	
	public bool current;
	
	public float enter = -1;
	public float alpha = 1;
	
	// Use this for initialization
	void Start () {
		
		GameObject game_obj = GameObject.Find("game");
		if(game_obj)
		{
			_game = game_obj.GetComponent<game>();
		}
		
		btn = transform.FindChild("button").GetComponent<floating_button>();
		btn.working = false;
		_scale = 1;
		scale = btn.transform.localScale;
		pos = btn.transform.localPosition;
		
		stars = new Transform[4];
		stars[0] = transform.FindChild("star1");
		stars[1] = transform.FindChild("star2");
		stars[2] = transform.FindChild("star3");
		
		update_stuff();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(current)
		{
			// This needs the "game" object that Start found.
			_game.get_hud().set_witch_pos(transform.position);
		}
		
		_scale = 1;
		
		if(enter > 0)
		{
			// This is the same pop as the stage stars but at 2 units per second. While it runs,
			// the button is drawn 20 units nearer in z.
			_scale = 1 + Mathf.Sin(enter*1.57f)*2;
		}
		
		btn.transform.localScale = new Vector3(scale.x*_scale, scale.y*_scale, 1);
		
		if(enter > 0)
		{
			enter -= Time.deltaTime*2;
			btn.transform.localPosition = new Vector3(pos.x, pos.y, pos.z-20);
			
			if(enter <= 0)
			{
				btn.transform.localPosition = pos;
				
				if(ptc_prefab != null)
				{
					Transform the_transform = Instantiate(ptc_prefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as Transform;
					the_transform.transform.parent = transform;
					the_transform.transform.localPosition = new Vector3(0, 0, -20);
					the_transform.gameObject.name = "ptc";
					Debug.Log("ptc created");
					// The unlock sound plays only when a particle prefab is set.
					this.GetComponent<AudioSource>().PlayOneShot(_game.snd_unlock);
				}
							   
				enter = 0;
			}
		}
		
		update_stuff();
	}
	
	void update_stuff()
	{
		btn.GetComponent<Renderer>().material.color = new Color(1, 1, 1, alpha);
		for(int i = 0; i < 3; i++)
		{
			// Stars are hidden on locked tiles and when lv_id is 0 or below.
			if(locked || lv_id <= 0)
			{
				stars[i].gameObject.SetActive(false);
			}
			else
			{
				stars[i].gameObject.SetActive(true);
			}
			stars[i].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
		}
			
		if(!locked)
		{
			for(int i = 0; i < 3; i++)
			{
				// Bit i of stars_mask lights star i. A mask of 5 (binary 101) lights the first and
				// third stars and blacks out the second.
				int m = 1 << i;
				int h = stars_mask & m;
				if(h == 0)
				{
					stars[i].GetComponent<Renderer>().material.color = new Color(0, 0, 0, 1);
				}
			}
		}
	}
}
