/*
 * On each physics step, adds a steering input that turns this object's vehicle toward a fixed yaw
 * heading.
 */
using UnityEngine;

public class FollowHeading : MonoBehaviour {

	[Range(-180, 180)]
	public float heading;

	private EVP.VehicleController m_vehicle;

	private void OnEnable() {
		m_vehicle = GetComponent<EVP.VehicleController>();
	}

	private void FixedUpdate() {
		var delta		= Mathf.DeltaAngle(transform.eulerAngles.y, heading);
		// For example, 45 degrees off with a 30 degree max steer angle clamps to full steer of 1.
		var normalized	= Mathf.Clamp(delta / m_vehicle.maxSteerAngle, -1.0f, 1.0f);

		m_vehicle.steerInput += normalized;
	}

}
