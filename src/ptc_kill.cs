using UnityEngine;


public class ptc_kill : MonoBehaviour {
	
	private ParticleSystem ptc;
	private float tm = 1.5f;
	
	// Use this for initialization
	void Start () {
		ptc = this.gameObject.GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		tm -= Time.deltaTime;
		if(ptc && tm <= 0)
		{
			Destroy(this.gameObject);
		}
	}
}
