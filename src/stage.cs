using UnityEngine;

public class stage : MonoBehaviour {
	
	byte restart_point = 0;
	ushort best_distance = 0;
	ushort restart_distance =  0;
	byte stars = 0;
	ushort coins_collected = 0;	
	
	public Transform map;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
