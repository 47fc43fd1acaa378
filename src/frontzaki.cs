using UnityEngine;

public class frontzaki : MonoBehaviour {
  
	void Start () {
  }
  
	// Update is called once per frame
	void Update () {
    transform.localRotation = Quaternion.Euler(0f,0f,10f*Mathf.Sin(Time.realtimeSinceStartup*3f));
  }
}
