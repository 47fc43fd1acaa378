/*
 * Builds a level menu from one prefab: a 3 by 4 grid of 12 level buttons under _levels, tilted -5
 * degrees, and a 2 by 5 grid of 10 stage buttons under _stages, tilted +5 degrees. Each level
 * button is configured through level_frame.set and then slid in, with a delay that grows with its
 * index. levels_in and levels_out reconfigure all 12 buttons and start the slide in or out. They
 * are called only from the click toggle at the end of Start.
 */
using UnityEngine;

public class level_selection : MonoBehaviour {

	public Transform level_button_prefab;
 	private Transform _levels;
	private Transform _stages;
	
	private input input_class;
	private Transform[] lv_btn;
	private Transform[] st_btn;

	private void levels_in()
	{
		for(int j = 0; j < 3; j ++)
		{
			for(int i = 0; i < 4; i ++)
			{
				int num = i + j*4;
				level_frame lf = lv_btn[i + j*4].gameObject.GetComponent<level_frame>();
				float a = 0;
				float delay = 0;
				// type is fixed at 3, so only case 3 runs: the angle is 3*1.57 = 4.71 rad,
				// pointing down, and the delay is index*0.0625, e.g. 0.6875 s for index 11.
				int type = 3;
				switch(type)
				{
				case 0:
					
					delay = (i + j*4) * 0.125f/2;
					a = ((i + j*4) % 4) * 1.57f;
					break;
				case 1:
					
					delay = (i + j*4) * 0.125f/2;
					a = (type) * 1.57f;
					break;
				case 2:
					
					delay = (i + j*4) * 0.125f/2;
					a = (type) * 1.57f;
					break;
				case 3:
					
					delay = (i + j*4) * 0.125f/2;
					a = (type) * 1.57f;
					break;
					
				}
				
				// Stars are index%4, only index 0 is locked, and index 0 passes number 0, which
				// hides its label.
				lf.set(i + j*4, num % 4, (num == 0)?true:false, i + j*4, a, lv_btn[i + j*4].transform.localPosition);	


				lf.set_in(delay);
			}
		}
		
	}
	
	private void levels_out()
	{
		for(int j = 0; j < 3; j ++)
		{
			for(int i = 0; i < 4; i ++)
			{
				int num = i + j*4;
				level_frame lf = lv_btn[i + j*4].gameObject.GetComponent<level_frame>();
				float a = 0;
				float delay = 0;
				int type = 3;
				switch(type)
				{
				case 0:
					delay = (i + j*4) * 0.125f/2;
					a = ((i + j*4) % 4) * 1.57f;
					break;
				case 1:
					
					delay = (i + j*4) * 0.125f/2;
					a = (type) * 1.57f;
					break;
				case 2:
					delay = (i + j*4) * 0.125f/2;
					a = (type) * 1.57f;
					break;
				case 3:
					delay = (i + j*4) * 0.125f/2;
					a = (type) * 1.57f;
					break;
					
				}
				
				// Uses the same layout as levels_in but starts set_out, so each button moves from
				// pos to 16 units along the angle.
				lf.set(i + j*4, num % 4, (num == 0)?true:false, i + j*4, a, lv_btn[i + j*4].transform.localPosition);	

				lf.set_out(delay);
			}
		}
		
	}

	bool inout = false;
	// Use this for initialization
	void Start () {
		input_class = gameObject.GetComponent<input>();
		_levels = transform.FindChild("_levels");
		_stages = transform.FindChild("_stages");

		lv_btn = new Transform[12];
		for(int j = 0; j < 3; j ++)
		{
			for(int i = 0; i < 4; i ++)
			{
				// Columns sit at x = -4, -1.5, 1 and 3.5 and rows at y = 3, 0.5 and -2, in world
				// space before parenting.
				lv_btn[i + j*4] = Instantiate(level_button_prefab, new Vector3(-4 + i*2.5f, 3 - 2.5f*j,20.0f),  Quaternion.Euler(0,0,0)) as Transform;
				level_frame lf = lv_btn[i + j*4].gameObject.GetComponent<level_frame>();
				
				int num = i + j*4;
				// Parenting happens before set reads localPosition, so pos is stored relative to
				// _levels.
				lv_btn[i + j*4].transform.parent = _levels.transform;

				float a = 0;
				float delay = 0;
				int type = 3;
				switch(type)
				{
				case 0:
					delay = (i + j*4) * 0.125f/2;
					a = ((i + j*4) % 4) * 1.57f;
					break;
				case 1:
					delay = (i + j*4) * 0.125f/2;
					a = (type) * 1.57f;
					break;
				case 2:
					delay = (i + j*4) * 0.125f/2;
					a = (type) * 1.57f;
					break;
				case 3:
					delay = (i + j*4) * 0.125f/2;
					a = (type) * 1.57f;
					break;
					
				}
				
				lf.set(i + j*4, num % 4, (num == 0)?true:false, i + j*4, a, lv_btn[i + j*4].transform.localPosition);	

				lf.set_in(delay);
			}
		}

		_levels.localRotation = Quaternion.Euler(0,0,-5);
		
		st_btn = new Transform[10];
		for(int j = 0; j < 2; j ++)
		{
			for(int i = 0; i < 5; i ++)
			{
				st_btn[i + j*5] = Instantiate(level_button_prefab, new Vector3(-5 + i*2.5f, 1.5f - 2.5f*j,20.0f),  Quaternion.Euler(0,0,0)) as Transform;
				
				level_frame lf = st_btn[i + j*5].gameObject.GetComponent<level_frame>();
				
				st_btn[i + j*5].transform.parent = _stages.transform;
				int num = i + j*5;
				
				
				
				// Stage buttons show 1 to 10, are never locked, use angle 0 and get no set_in or
				// set_out, so out_time stays 0 and they rest at pos.
				lf.set(i + j*5, num % 4, false, i + j*5 + 1, (0) * (Mathf.PI/2),st_btn[i + j*5].transform.localPosition);	
			}
		}
		_stages.localRotation = Quaternion.Euler(0,0,5);


		// Click 0 is read only once, during Start. When it reports true, the first toggle makes
		// inout true and calls levels_out.
		if (input_class.get_click (0)) 
		{
			inout ^= true;
			if(inout)
			{
				levels_out();
			}
			else
			{
				levels_in();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
