using UnityEngine;

public class timewarp : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Real time keeps this spinning at 155 degrees per second even while Time.timeScale is 0.
        transform.localRotation = Quaternion.Euler(0, 0, Time.realtimeSinceStartup * 155);
	}
}
