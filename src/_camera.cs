/*
 * Each frame, eases the camera toward the position reported by the plane object's control
 * component and scrolls the child clouds texture along with it.
 */
using UnityEngine;

public class _camera : MonoBehaviour {
	private GameObject plane;
	private float spdx;
	private float spdy;
	private Transform clouds;
	
	private void Start() {
		plane = GameObject.Find("plane");
		clouds = transform.FindChild("clouds");
	}
	
	public void set_pos(Vector3 p) {
		transform.localPosition = transform.position = p;
	}
	
	private void Update () {
		if (plane) {
			Vector3 plane_pos = plane.GetComponent<control>().get_pos();
			Vector3 pos;
			pos.x = Mathf.SmoothDamp(transform.position.x, plane_pos.x, ref spdx, 0.1f, 500);
			pos.y = Mathf.SmoothDamp(transform.position.y, plane_pos.y, ref spdy, 0.1f, 500);
			pos.z = 0;
			transform.position = pos;
			
			if (clouds) {
				clouds.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(pos.x/20, pos.y/20);
			}
		}
	}
}
