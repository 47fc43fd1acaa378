/*
 * Inspector-editable tuning values for the plane: tap count and timing, stall gravity, speed and
 * angular speed limits, damping times, fall angles and timings, realignment timing and takeoff
 * settings. It has no methods.
 */
using UnityEngine;

public class plane_parameters : MonoBehaviour {
	
	public float tap_count = 3;
	public float tap_time = 0.075f;
	
	public float gravity_stall = 0.2f;
	public float gravity_stall_damp_time = 0.7f;
	
	public float max_angular_spd = 5;
	public float max_spd = 9;
	
	public float spd_damp_time = 0.1f;
	public float angularspd_damp_time = 0.2f;
	
	public float stall_spd_time = 2;
	public float stall_angle_time = 1;
	public float stall_angle_spd_time = 2;
	
	public float fall_angle_range_min = 80.0f;
	public float fall_angle_range_max = -90.0f;
	public float fall_spd_time = 0.4f;
	public float fall_angle_spd_time = 0.2f;
	public float fall_angle_time = 0.125f;
	
	public float wait_realign_time = 0.5f;
	public float realign_time = 0.125f;
	
	public float takeoff_time = 0.5f;
	public float takeoff_angular_spd = 0.5f;
	public float takeoff_spd = 6;
	
	
	
}
