/*
 * Animates a HUD sprite by stepping through cells of a 4-by-2 texture sheet while rocking it
 * gently about its z axis.
 */
using UnityEngine;


public class hud_witch : MonoBehaviour {
	
	private float witch_frame; // der Frame (Animation) vom Hexenbesen
	private float lev_angle;
	
	void Start() {
	}

	void Update() {

		lev_angle += Time.deltaTime;

		// Hexenbesen-Animation
		
		
		float x = Mathf.FloorToInt(witch_frame % 4); // Breite: 4 Frames nebeneinander
		float y = Mathf.FloorToInt(witch_frame / 4); // Höhe: 2 Frames untereinander
		
		float xposition = x * 1f/4;
		float yposition = 0.5f * y + 0.5f;
        		
		GetComponent<Renderer>().material.mainTextureScale = new Vector2(1f/4, 1f/2);
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(xposition, 1 - yposition);

		// Cosine of the accumulated time swings the tilt between -5 and +5 degrees.
		transform.localRotation = Quaternion.Euler(0,0,Mathf.Cos(lev_angle*3)*5);
		
		// Advances five frames per second, and the wrap at 5 means only cells 0 to 4 show: frame 4
		// gives x 0, y 1, the first cell of the lower row.
		witch_frame += 5 * Time.deltaTime;
		witch_frame %= 5;
	}
}
