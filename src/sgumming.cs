using UnityEngine;

public class sgumming : MonoBehaviour {
	
	private Vector3 scale;
	
	// Use this for initialization
	void Start () {
		scale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		float m = Mathf.Sin(Time.realtimeSinceStartup*5.0f)*0.125f;
		transform.localScale = new Vector3(scale.x - m, scale.y + m, 1.0f);
	}
}
