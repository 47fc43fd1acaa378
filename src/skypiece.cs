/*
 * Scrolls one horizontal band of a sky texture as a parallax layer that follows the camera.
 */
using UnityEngine;

public class skypiece : MonoBehaviour {
	
	public float start_uv;
	public float end_uv;
	public float speed;
	public float own_speed;
	public string sky_file;
	
	private float offset;
	private Vector3 pos;
	private BoxCollider2D box;
	// Use this for initialization
	void Start () {
		pos = transform.localPosition;
		
		box = gameObject.GetComponent<BoxCollider2D>();
		if(box)
		{
			// Width is fixed at 60 units, and height follows the collider.
			transform.localScale = new Vector3(60, box.size.y, 1);
		}
		
		// Screens narrower than 1024 pixels load the texture from the IOS folder instead.
		if (Screen.currentResolution.width >= 1024)
		{
			GetComponent<Renderer>().material.mainTexture = Resources.Load (sky_file) as Texture;
		}
		else
		{
			GetComponent<Renderer>().material.mainTexture = Resources.Load ("IOS/" + sky_file) as Texture;
		}
		
		offset = 0;
	}
	
	void LateUpdate () {	
		// start_uv and end_uv are pixel rows of a 512-high texture counted from the top. Rows 0 to
		// 128 give offset 0.75 and scale 0.25.
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 1-start_uv/512 - (end_uv - start_uv)/512);
		GetComponent<Renderer>().material.mainTextureScale = new Vector2(3, (end_uv - start_uv)/512);
		
		if(Camera.main == null)
			return;
		
		Vector3 pos = Camera.main.transform.position;
		float our_x = pos.x;
		offset += own_speed * Time.deltaTime;
		pos.x *= speed;
		// The drift is wrapped to 20 units. C# % keeps the sign, so the shift can be negative.
		pos.x = (-pos.x + offset) % 20;
		pos.x += our_x;
		
		pos.y += this.pos.y;
		pos.z += this.pos.z;
			
		transform.localPosition = pos;
	}
	
}
