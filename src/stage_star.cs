/*
 * Animates a stage star from unearned to earned. When enter is below 0, the star is drawn black. A
 * positive enter plays a pop that shrinks from up to about three times normal size, dropping at 3
 * units per second. When it ends, the star spawns a particle child named "ptc", which clear
 * removes.
 */
using UnityEngine;

public class stage_star : MonoBehaviour {
	
	public Transform ptc_prefab;
	
	Vector2 scale;
	public float enter = -1;
	float _scale = 1;
	// Use this for initialization
	void Start () {
		_scale = 1;
		scale = transform.localScale;
	}
	
	public void clear()
	{
		Transform p = transform.FindChild("ptc");
		if(p != null)
		{
			Destroy(p.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		_scale = 1;
		
		GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1.0f - enter);
		
		if(enter < 0)
		{
			GetComponent<Renderer>().material.color = new Color(0, 0, 0, 1);
		}
		else
		{
			_scale = 1 + Mathf.Sin(enter*1.57f)*2;
		}
		
		transform.localScale = new Vector3(scale.x*_scale, scale.y*_scale, 1);
		
		if(enter > 0)
		{
			enter -= Time.deltaTime*3;
			
			if(enter <= 0)
			{
				if(ptc_prefab != null)
				{
					Transform the_transform = Instantiate(ptc_prefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as Transform;
					the_transform.transform.parent = transform;
					the_transform.transform.localPosition = new Vector3(0, 0, -20);
					the_transform.gameObject.name = "ptc";
					Debug.Log("ptc created");
				}
							   
				// Holding enter at 0 ends the animation and leaves the star lit at normal size.
				enter = 0;
			}
		}
	}
}
