/*
 * Point mass integrated by semi-implicit Euler: applyForce accumulates force, init clears it,
 * simulate updates velocity then position.
 */
using UnityEngine;

class _mass
{
	public float m;
	public Vector3 pos;
	
	public Vector3 vel;
	public Vector3 force;
	
	public _mass(float _m)
	{
		this.m = _m;
		this.pos = new Vector3(0,0,0);
		this.force = new Vector3(0,0,0);
		this.vel = new Vector3(0,0,0);
	}
	
	public void applyForce(Vector3 _force)
	{
		force += _force;
	}
	
	public void init()
	{
		force = new Vector3(0,0,0);
	}
	
	public void simulate(float dt)
	{
		Vector3 f = force;
		f *= (1.0f/m)*dt;
		vel += f;
		// Uses the already updated velocity.
		pos += vel*dt;
	}
}
