/*
 * Plays the same fly-in, bob and periodic spin as the ending object, but without an exit. It
 * freezes while the frontend on the object named "front" reports a lock. Start needs that object
 * to exist, and places the witch at its entry pose so the first frame does not show the resting
 * pose.
 */
using UnityEngine;

public class witch_front : MonoBehaviour {

	private float rtm;
	private float wtm = 5;
	private float tm;
	
	private float enter_tm = 1;
	
	private Vector3 pos;
	private Vector3 scl;
	
	private float angle;
	private float v_ang;
	
	private float verse = 1;

	private Transform front;
	
	// Use this for initialization
	void Start () {
		pos = transform.localPosition;
		scl = transform.localScale;

		GameObject go = GameObject.Find ("front");
		front = go.transform;

		// At start, tm is 0 and enter_tm is 1, so s is 1. The offset is (+8, +5), and the scale is
		// 0 on x and 0.125 on y, the value of the cosine sway at zero.
		float s = Mathf.SmoothStep (0,1,enter_tm);
		transform.localPosition = new Vector3 (pos.x + Mathf.Sin (tm*5) * 1.0f + s*8.0f, pos.y + Mathf.Cos (tm*6.7f) * 0.5f + s * 5.0f,pos.z);
		transform.localScale = new Vector3 ( ( scl.x ) * (1-s) + Mathf.Sin (tm*5.5f) * 0.125f, ( scl.y ) * (1-s) + Mathf.Cos (tm*7.5f) * 0.125f,1);
	}
	
	// Update is called once per frame
	void Update () {

		// Returning before tm and the timers advance freezes the bob, the entry and the spin all
		// together.
		if( front.gameObject.GetComponent<frontend>().get_lock() )
			return;

		tm += Time.deltaTime;
		
		if( enter_tm > 0 )
		{
			enter_tm -= Time.deltaTime;
		}
		
		float s = Mathf.SmoothStep (0,1,enter_tm);
		
		transform.localPosition = new Vector3 (pos.x + Mathf.Sin (tm*5) * 1.0f + s*8.0f, pos.y + Mathf.Cos (tm*6.7f) * 0.5f + s * 5.0f,pos.z);
		transform.localScale = new Vector3 ( ( scl.x ) * (1-s) + Mathf.Sin (tm*5.5f) * 0.125f, ( scl.y ) * (1-s) + Mathf.Cos (tm*7.5f) * 0.125f,1);
		
		if( wtm > 0 && rtm <= 0 )
		{
			wtm -= Time.deltaTime;
			if( wtm <= 0 )
			{
				rtm = 1;
				wtm = 5 + Random.value * 5;
				verse *= -1;
			}
		}
		angle = 360.0f * Mathf.SmoothStep (0,1,rtm) * verse + Mathf.Sin (tm * 1.5f) * 15;
		transform.localRotation = Quaternion.Euler (0,0,angle);
		if( rtm > 0 )
		{
			rtm -= Time.deltaTime;
		}
	}
}
