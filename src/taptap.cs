/*
 * Animates a tap hint by switching a hand and two tap marks between two poses every 0.25 s.
 */
using UnityEngine;

public class taptap : MonoBehaviour {
		
	Transform hand;
	
	Transform rtap;
	Transform ltap;
	
	Vector3 rpos;
	Vector3 lpos;
	Vector3 hpos;
	
	int frame;
	float fr_time = 0.25f;
	
	// Use this for initialization
	void Start () {
		hand = transform.FindChild("hand");

		rtap = transform.FindChild("r_tap");
		ltap = transform.FindChild("l_tap");
		
		hpos = hand.transform.localPosition;
		rpos = rtap.transform.localPosition;
		lpos = ltap.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if(fr_time > 0)
		{
			fr_time -= Time.deltaTime;
		}
		else
		{
			// Adding 0.25 instead of resetting keeps leftover time, so the switching rate stays
			// steady.
			fr_time += 0.25f;
			frame++;
		}
		
		// On even frames, r_tap moves 0.1 left, l_tap moves 0.1 right and the hand rises 0.1. On
		// odd frames, all three return to their start positions.
		rtap.transform.localPosition = new Vector3(rpos.x + ((frame%2  == 0) ? -0.1f : 0), rpos.y, rpos.z);
		ltap.transform.localPosition = new Vector3(lpos.x + ((frame%2  == 0) ? 0.1f : 0), lpos.y, lpos.z);
		hand.transform.localPosition = new Vector3(hpos.x, hpos.y + ((frame%2  == 0) ? 0.1f : 0), hpos.z);
	}
}
