/*
 * Each frame that input reports a click on button 0, this launches the object's Rigidbody2D at
 * speed 10 along its local z rotation and sets its spin to ten times that speed, which is 100.
 */
using UnityEngine;

public class test : MonoBehaviour {

    private input input_class;
    private Rigidbody2D rb;

	// Use this for initialization
	void Start () {

        input_class = gameObject.GetComponent<input>();
        rb = gameObject.GetComponent<Rigidbody2D>();
	}

    // Update is called once per frame
    void Update()
    {
        if (input_class.get_click(0))
        {

            Vector3 euler = transform.localRotation.ToEuler();
            float angle = euler.z;
            rb.velocity = new Vector3(Mathf.Cos(angle) * 10, Mathf.Sin(angle) * 10, 0);
            rb.angularVelocity = rb.velocity.magnitude * 10;
        }
    }
}
