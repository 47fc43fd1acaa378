/*
 * Positions one level button and slides it outward along move_angle by up to 16 units, driven by
 * out_time between 0 (at pos) and 1 (fully out). set fills in the label, stars and lock, and must
 * be called before set_in or set_out because it zeroes out_time.
 */
using UnityEngine;

public class level_frame : MonoBehaviour {
	int num_stars;
	bool locked;
	int lev_id;
	Transform[] stars;
	float move_angle;
	Vector3 pos;

	float out_time;
	float out_delay;
	float in_time;
	float in_delay;
	
	bool do_out;
	bool do_in;

	/// <summary>
	/// Starts the slide-out: after delay seconds out_time rises from 0 at 4 per second.
	/// </summary>
	public void set_out(float delay)
	{
		out_delay = delay;
		out_time = 0;
		do_out = true;
		do_in = false;

	}

	public void set_in(float delay)
	{
		in_delay = delay;
		// Sliding in starts fully out: out_time jumps to 1 at once, then falls at 4 per second
		// after the delay, and do_in ends when it reaches 0.
		out_time = 1;
		do_in = true;
		do_out = false;
	}

	public void set(int _lev, int nst, bool lck, int nm, float mva, Vector3 p)
	{
		lev_id = _lev;
		num_stars = nst;
		locked = lck;
		move_angle = mva;
		pos = p;
		if (nm == 0)
		{
			transform.FindChild("num").gameObject.SetActive(false);
		}else
		{
			transform.FindChild("num").gameObject.GetComponent<TextMesh>().text = nm.ToString();
			gameObject.GetComponent<floating_button>().data = nm;
		}
		int num = 0;
		stars = new Transform[4];
		for(int i = 0; i < transform.childCount; i ++)
		{
			if(transform.GetChild(i).name.Contains("star"))
			{
				stars[num++] = transform.GetChild(i);
			}
		}
		
		if(!locked)
		{
			transform.FindChild("lock").gameObject.SetActive(false);	
		}

		// The star at index i stays visible only when num_stars > i, so 1 star keeps stars[0] and
		// hides stars[1] and stars[2].
		for(int i = 0; i < 3; i++)
		{
			if(num_stars <= i)
				stars[i].gameObject.SetActive(false);
		}

		out_time = 0;
	}


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if(do_out)
		{
			if(out_delay > 0)
				out_delay -= Time.deltaTime;
			else
			{
				// Growth continues while out_time is at most 1, so it can end slightly above 1,
				// and do_out stays set.
				if(out_time <= 1)
					out_time += Time.deltaTime * 4;
			}
		}
		
		if(do_in)
		{
			if(in_delay > 0)
				in_delay -= Time.deltaTime;
			else
			{
				if(out_time > 0)
				{
					out_time -= Time.deltaTime*4;
					if(out_time<= 0)
					{
						out_time = 0;
						do_in = false;
					}
				}
			}
		}

		// The offset is |sin(out_time*1.57)*16|, so an out_time of 0.5 gives about 11.3 units.
		float a = Mathf.Abs(Mathf.Sin(out_time * 1.57f) * 16);

		transform.localPosition = new Vector3(pos.x + Mathf.Cos(move_angle) * a, pos.y + Mathf.Sin(move_angle) * a, pos.z);

	
	
	}
}
