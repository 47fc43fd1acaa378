using UnityEngine;

public class stagearrow : MonoBehaviour {
	
	Vector3 pos;
	
	// Use this for initialization
	void Start () {
		pos.z = -30;
		pos.x = 0.166666667f;
		pos.y = -0.2f;
	}
	
	public void set_pos(Vector3 _pos)
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		float n = Mathf.Sin(Time.realtimeSinceStartup*5.0f)*0.125f;
		transform.localPosition = new Vector3(pos.x + n/3, pos.y - n/2.5f, pos.z);
		transform.localScale = new Vector3((1-n)/3, (1+n)/2.5f, 1);
	}
}
