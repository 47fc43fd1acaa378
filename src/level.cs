using UnityEngine;

/// <summary>
/// Inspector-set lock flag, star requirement and cost; holds no logic.
/// </summary>
public class level : MonoBehaviour {


	public bool locked = false;
	public int access_stars = 0;
	public int cost = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
