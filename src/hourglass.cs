using UnityEngine;

public class hourglass : MonoBehaviour {
	public float value=0;
	private Transform top;
	private Transform bottom;

	// Use this for initialization
	void Start () {
		top=transform.FindChild("top");
		bottom=transform.FindChild("bottom");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
