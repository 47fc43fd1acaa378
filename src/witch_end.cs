/*
 * Flies the object in from an offset over one second while bobbing and scaling up from zero. It
 * then drifts away over eight seconds and destroys itself. A separate timer spins it once, in
 * alternating directions, every 5 to 10 seconds.
 */
using UnityEngine;

public class witch_end : MonoBehaviour {
	
	private float rtm;
	private float wtm = 5;
	private float tm;

	private float enter_tm = 1;
	private float exit_tm;

	private Vector3 pos;
	private Vector3 scl;

	private float angle;
	private float v_ang;

	private float verse = 1;

	// Use this for initialization
	void Start () {
		pos = transform.localPosition;
		scl = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		tm += Time.deltaTime;

		if( enter_tm > 0 )
		{
			enter_tm -= Time.deltaTime;
		}
		else if( exit_tm < 1 )
		{
			exit_tm += Time.deltaTime / 8.0f;
			if( exit_tm >= 1 )
			{
				Destroy (gameObject);
			}
		}

		// s goes from 1 to 0 during entry, shrinking a (+12, +12) offset. e goes from 0 to 1
		// during exit, adding up to -80 on x and -3 on y.
		float s = Mathf.SmoothStep (0,1,enter_tm);
		float e = Mathf.SmoothStep (0,1,exit_tm);

		transform.localPosition = new Vector3 (pos.x + Mathf.Sin (tm*5) * 1.0f + s*12.0f - e*80.0f, pos.y + Mathf.Cos (tm*6.7f) * 0.5f + s * 12.0f - e*3.0f,pos.z);
		transform.localScale = new Vector3 ( ( scl.x ) * (1-s) + Mathf.Sin (tm*5.5f) * 0.125f, ( scl.y ) * (1-s) + Mathf.Cos (tm*7.5f) * 0.125f,1);

		
		// The wait counts down only while no spin is running. When it runs out, a one-second spin
		// starts and the next wait is 5 to 10 seconds.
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
		// As rtm falls from 1 to 0, the angle eases from 360 times verse back to 0, plus a
		// 15-degree sway.
		angle = 360.0f * Mathf.SmoothStep (0,1,rtm) * verse + Mathf.Sin (tm * 1.5f) * 15;
		transform.localRotation = Quaternion.Euler (0,0,angle);
		if( rtm > 0 )
		{
			rtm -= Time.deltaTime;
		}

		GetComponent<Renderer>().enabled = true;
	}
}
