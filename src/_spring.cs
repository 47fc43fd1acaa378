/*
 * Holds two integer mass identifiers plus spring constant, rest length and friction constant, with
 * no behaviour of its own.
 */
using UnityEngine;

class _spring
{
	public int mass1;
	public int mass2;
	
	public float springConstant;
	public float springLength;
	public float frictionConstant;
	
	public _spring(int _mass1, int _mass2, float _springConstant, float _springLength, float _frictionConstant)
	{
		this.springConstant = _springConstant;
		this.springLength = _springLength;
		this.frictionConstant = _frictionConstant;
		this.mass1 = _mass1;
		this.mass2 = _mass2;
	}
}
