/*
 * Simulates a hanging chain of point masses joined by springs, with one mass per child of this
 * object. Start builds the masses and springs. Each frame, Update applies spring, damping and
 * gravity forces through rope_solve, then advances the masses in 0.01 s steps and copies their
 * positions onto the children. Mass 0 is pinned to the local origin, so the rope hangs from this
 * object.
 */
using UnityEngine;

public class rope : MonoBehaviour {

	int numOfMasses;
	
	_mass[] masses;
	
	float ROPE_SIZE = 1.0f;
	float RAD_1 = 0.017453292f;
	
	float len = 10;
	
	float rope_a;
	float rope_a_force;
	float rope_dir;
	
	float rope_angle;
	float rope_force;
	float rope_pos;
	
	float time_nograb;
	float rope_initial_force;
	
	Vector3 node_0;
	
	Vector3 node_a_pos;
	int node_a;
	
	Vector3 node_b_pos;
	int node_b;
	
	_spring[] springs;
	
	Vector3 gravitation;
	
	Vector3 ropeConnectionPos;
	Vector3 ropeConnectionVel;
	
	float airFrictionConstant;
	
	Vector3[] a_points;
	Vector3[] b_points;
	
	int n_segs;
	
	Vector3 pos;
	Vector3 tpos;
	
	// Use this for initialization
	void Start () {
		rope_force = 0.0f;
		rope_angle = 0.0f;
		
		rope_pos = 0.01f;
		
		rope_a = 0.0f;
		rope_a_force = 1.0f;
		rope_dir = 1.0f;
		
		// The child count sets the number of masses, so each child is one point of the rope.
		len = transform.childCount;
		
		pos = transform.localPosition;
		
		n_segs = (int)len;
		
		for(int i=0; i<len; i++)
		{
			// This vertical layout lasts only until the first Update writes simulated positions
			// over it.
			transform.GetChild(i).localPosition = new Vector3(0, 1 - i, transform.localPosition.z);			
		}
		
		// The masses weigh 0.05, with spring constant 2000, rest length ROPE_SIZE, spring friction
		// 10.2 and gravity (0,-0.1,0).
		rope_simulation(new Vector3(0, 0, 0), n_segs, 0.05f, 2000, ROPE_SIZE, 10.2f, new Vector3(0,-0.1f,0), 0.02f);
	}
	
	// Update is called once per frame
	void Update () {
		rope_solve();
		
		// Forces are applied once per frame, then the frame time is covered in 0.01 s steps
		// rounded up. A 0.025 s frame runs three steps, at t = 0.025, 0.015 and 0.005.
		for(float t=Time.deltaTime; t>0.0f; t-=0.01f)
		{
			rope_simulate(0.01f);
		}
		
		for(int i=0; i<len; i++)
		{
			transform.GetChild(i).transform.localPosition = masses[i].pos;			
		}
	}
	
	void rope_simulation(Vector3 start, int _numOfMasses, float m, float springConstant, float springLength, float springFrictionConstant, Vector3 _gravitation, float _airFrictionConstant)
	{
		node_a = -1;
		node_b = -1;
		
		numOfMasses = _numOfMasses;
		
		masses = new _mass[numOfMasses];
		for(int i=0; i<numOfMasses; i++)
		{
			masses[i] = new _mass(m);
		}
		
		gravitation = _gravitation;
		airFrictionConstant = _airFrictionConstant;
	
		for(int i=0; i<numOfMasses; i++)
		{
			// The masses start in a straight line along +x, one rest length apart.
			masses[i].pos.x = start.x + i*springLength;
			masses[i].pos.y = start.y;
			masses[i].pos.z = start.z;
		}
		
	 	// One spring links each neighbouring pair, so n masses give n-1 springs.
	 	springs = new _spring[numOfMasses-1];
		
		for(int i=0; i<numOfMasses-1; i++)
		{
			springs[i] = new _spring(i, i+1, springConstant, springLength, springFrictionConstant);
		}
	}
	
	void rope_solve()
	{
		for(int i=0; i<numOfMasses-1; i++) // calcualte spring
		{
			Vector3 delta = masses[springs[i].mass1].pos - masses[springs[i].mass2].pos;
			float dist = delta.magnitude;
			
			Vector3 f = new Vector3(0,0,0);
			
			// This is skipped when two masses coincide, because the direction would divide by
			// zero; the damping below still applies.
			if(dist != 0)
			{
				Vector3 normalized = delta;
				normalized *= 1/dist;
				// Hooke's law acts along the link. At dist 1.2 with rest length 1 and constant
				// 2000, the force is 400, pulling mass1 toward mass2.
				f += normalized*(dist-springs[i].springLength)*-springs[i].springConstant;
			}
			
			// Damping opposes the relative velocity of the pair, and mass2 gets the equal and
			// opposite force.
			f += -(masses[springs[i].mass1].vel-masses[springs[i].mass2].vel)*springs[i].frictionConstant;
			
			masses[springs[i].mass1].applyForce(f);
			masses[springs[i].mass2].applyForce(-f);
		}
		
		for(int i=0; i<numOfMasses; i++) // calculate forces
		{
			masses[i].applyForce(gravitation*masses[i].m);
		}
	}
	
	void rope_simulate(float dt)
	{
		for(int i=0; i<numOfMasses; i++)
		{
			masses[i].simulate(dt);
		}
		
		// Resetting after every step keeps the top mass fixed at the origin with no velocity,
		// which anchors the rope.
		masses[0].pos = new Vector3(0, 0, 0);
		masses[0].vel = new Vector3(0, 0, 0);
	}
}
