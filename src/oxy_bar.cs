/*
 * Shows an oxygen bar that follows the plane: each frame it sits one unit above the plane position
 * reported by the game object, scales its fill by the oxygen value, and at zero oxygen copies the
 * plane's alpha onto both parts. turn_on and turn_off show or hide it and set its audio volume.
 */
using UnityEngine;

public class oxy_bar : MonoBehaviour {
	private game _game;

	Transform full;
	Transform back;
	
	Color fc;
	Color bc;
	
	float volume;
	
	private void Start()
	{
		GameObject gm = GameObject.Find("game");
		if(gm)
		{
			_game = gm.GetComponent<game>();
		}
		
		full = this.transform.FindChild("full");
		back = this.transform.FindChild("back");
		
		fc = full.GetComponent<Renderer>().material.color;
		bc = back.GetComponent<Renderer>().material.color;
		
		volume = 0;
	}
	
	public void turn_on()
	{
		GetComponent<AudioSource>().volume = 1.0f;
		gameObject.SetActive(true);
		
		Vector3 vr = new Vector3(0,0,0);
		if(_game != null)
		{
			vr = _game.get_plane_real_pos();
		}
		
		vr.y ++;
		vr.z = -50;
		transform.localPosition = vr;
	}
	
	public void turn_off()
	{
		GetComponent<AudioSource>().volume = 0.0f;
		gameObject.SetActive(false);
	}
	
	private void Update()
	{
		
		float oxy_value = _game.get_oxy_value();
		
		Vector3 vr = new Vector3(0,0,0);
		if(_game != null)
		{
			vr = _game.get_plane_real_pos();
		}
		
		vr.y ++;
		vr.z = -50;
		
		transform.localPosition = vr;
		
		// The fill grows from the left: oxy_value 0.4 gives x scale 0.4 and centre -0.3, so a
		// unit-wide mesh spans -0.5 to -0.1.
		full.transform.localScale = new Vector3(oxy_value,0.2f,1);
		full.transform.localPosition = new Vector3(-0.5f + oxy_value/2.0f,0,-1);
		
		
		
		if(oxy_value <= 0)
		{
			Color plane_col = _game.get_plane().GetComponent<Renderer>().material.color;
			fc.a = bc.a = plane_col.a;
			
			full.GetComponent<Renderer>().material.color = fc;
			back.GetComponent<Renderer>().material.color = bc;
		}
		else
		{
			fc.a = bc.a = 1.0f;
			
			full.GetComponent<Renderer>().material.color = fc;
			back.GetComponent<Renderer>().material.color = bc;
		}
	}
}
